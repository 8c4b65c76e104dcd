using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// The appearance options of the subraces: the colour regions their models use and the models
	/// offered for each head, hair and facial hair slot.
	/// </summary>
	public class NPCAppearanceOptionsGameData : GameDataObject
	{
		public const string DataTypeID = "81d0b63a-0174-409e-9780-423bb4ce1112";

		public NPCAppearanceOptionsGameData() {}

		public static NPCAppearanceOptionsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NPCAppearanceOptionsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public NPCAppearanceOptionsComponent NPCAppearanceOptionsComponent { get; private set; }

		/// <summary>
		/// The first loaded record; Empty while none is loaded.
		/// </summary>
		public static NPCAppearanceOptionsGameData Instance
		{
			get
			{
				if (s_instanceVersion != ResourceManager.LoadVersion)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<NPCAppearanceOptionsGameData>();
					s_instanceVersion = ResourceManager.LoadVersion;
				}
				return s_instance ?? Empty;
			}
		}

		public SubraceAppearanceData GetSubraceAppearanceData(SubraceGameData subrace) { return NPCAppearanceOptionsComponent.GetSubraceAppearanceData(subrace); }

		private static NPCAppearanceOptionsGameData s_instance;
		private static int s_instanceVersion = -1;

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			NPCAppearanceOptionsComponent = GetComponent(typeof(NPCAppearanceOptionsComponent)) as NPCAppearanceOptionsComponent;
			if (NPCAppearanceOptionsComponent == null) NPCAppearanceOptionsComponent = Game.GameData.NPCAppearanceOptionsComponent.Empty;
		}

		private static NPCAppearanceOptionsGameData s_empty = null;
	}
}
