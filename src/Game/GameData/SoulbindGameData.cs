using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// What it takes to bind a soulbound item: the conditions on the wielder and the classes it
	/// can be bound with.
	/// </summary>
	public class SoulbindGameData : GameDataObject
	{
		public const string DataTypeID = "97643bd3-f5c4-4ac9-86f4-67bca8768abb";

		public SoulbindGameData() {}

		public static SoulbindGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SoulbindGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SoulbindComponent SoulbindComponent { get; private set; }

		public PrerequisiteData BindConditions { get { return SoulbindComponent.BindConditions; } }
		public List<CharacterClassGameData> BindableClasses { get { return SoulbindComponent.BindableClasses; } }

		/// <summary>
		/// The names of the classes the item binds with, separated by commas.
		/// </summary>
		public string GetBindableClassesString()
		{
			var names = new List<string>();
			for (int i = 0; i < BindableClasses.Count; i++)
			{
				if (!DataObject.IsNullOrEmpty(BindableClasses[i]))
				{
					names.Add(BindableClasses[i].GetDisplayName());
				}
			}
			return string.Join(GuiStringTable.Comma(), names.ToArray());
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			SoulbindComponent = GetComponent(typeof(SoulbindComponent)) as SoulbindComponent;
			if (SoulbindComponent == null) SoulbindComponent = Game.GameData.SoulbindComponent.Empty;
		}

		private static SoulbindGameData s_empty = null;
	}
}
