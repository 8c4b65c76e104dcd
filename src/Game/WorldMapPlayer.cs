using Onyx;

namespace Game
{
	/// <summary>
	/// The party's token on the world map. There is one while the world map is shown.
	/// </summary>
	public class WorldMapPlayer : OnyxBehavior
	{
		public static OnyxEvent<WorldMapPlayer> OnInstanceFound = new OnyxEvent<WorldMapPlayer>();

		public static WorldMapPlayer Instance { get; private set; }

		/// <summary>
		/// Looks for the token in the scene when none has registered yet.
		/// </summary>
		public static WorldMapPlayer FindInstance()
		{
			if (Instance == null)
			{
				WorldMapPlayer found = FindObjectOfType<WorldMapPlayer>();
				if (found != null)
				{
					SetInstance(found);
				}
			}
			return Instance;
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			SetInstance(this);
		}

		protected override void OnyxDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
			base.OnyxDestroy();
		}

		private static void SetInstance(WorldMapPlayer player)
		{
			Instance = player;
			OnInstanceFound.Trigger(player);
		}
	}
}
