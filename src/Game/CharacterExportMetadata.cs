using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The summary of an exported character shown in the list of adventurers to import: name,
	/// level, race, class and attributes, read without loading the character itself.
	/// </summary>
	public class CharacterExportMetadata : UserGeneratedContentMetadata
	{
		/// <summary>
		/// The six attribute scores of the exported character.
		/// </summary>
		public class AttributeScores
		{
			public int Might;
			public int Constitution;
			public int Dexterity;
			public int Intellect;
			public int Perception;
			public int Resolve;
		}

		public string Name = string.Empty;
		public int CharacterLevel = 1;
		public Gender Gender = Gender.Male;
		public SubraceGameData Subrace;
		public CharacterClassGameData[] Classes = new CharacterClassGameData[0];
		public AttributeScores Stats = new AttributeScores();
		public Guid InstanceID;
		public bool IsFromCheatGame;
		public string PortraitSmallPath = string.Empty;
		public string PortraitLargePath = string.Empty;

		public string GetPortraitPath(Portrait.Style style)
		{
			return style == Portrait.Style.Small ? PortraitSmallPath : PortraitLargePath;
		}

		/// <summary>
		/// The classes, each after its icon: one class, or the two of a multiclass character.
		/// </summary>
		public string GetHybridClassTitleWithIcons()
		{
			string title = string.Empty;
			for (int i = 0; i < Classes.Length; i++)
			{
				if (Classes[i] == null)
				{
					continue;
				}
				if (title.Length > 0)
				{
					title += " ";
				}
				title += Classes[i].GetSpriteIcon().GetInlineTagTinted() + " " + Classes[i].GetDisplayName();
			}
			return title;
		}

		/// <summary>
		/// Abilities a character loses when imported: those lent by equipment, traps or other
		/// abilities rather than its own.
		/// </summary>
		public static bool ShouldRemoveAbility(GenericAbility ability)
		{
			return ability != null && (ability.Source == AbilitySource.WeaponOrShield || ability.Source == AbilitySource.Trap || ability.Source == AbilitySource.Ability);
		}
	}
}
