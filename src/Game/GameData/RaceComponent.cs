/*
 * Holds one race's display text indices, icon, race type, kith flag, character-creation subraces
 * and six attribute bonuses. Text indices use -1 to mean no text, and the getters turn that into
 * an empty string instead of calling StringTableManager.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class RaceComponent : GameDataComponent
	{
		public static RaceComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RaceComponent();
				}
				return s_empty;
			}
		}

		public StringTableType DisplayNameStringTable { get; private set; } = StringTableType.Gui;
		public int DisplayName { get; private set; } = -1;

		public string GetDisplayName()
		{
			return GetDisplayName(Gender.Neuter);
		}

		public string GetDisplayName(Gender gender)
		{
			// The parameterless overload passes Gender.Neuter, so gendered variants are reached
			// only through this one.
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		public int DisplayNamePlural { get; private set; } = -1;

		public string GetDisplayNamePlural()
		{
			// The plural is always looked up in neuter form, in the same string table as
			// DisplayName.
			return DisplayNamePlural < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayNamePlural, Gender.Neuter);
		}

		public SpriteKey Icon { get; private set; }

		public SpriteKey GetSpriteIcon()
		{
			return Icon;
		}

		public Race Type { get; private set; }
		public bool IsKith { get; private set; }
		public List<SubraceGameData> CharacterCreationSubraces { get; private set; } = new List<SubraceGameData>();
		public int Might { get; private set; }
		public int Constitution { get; private set; }
		public int Dexterity { get; private set; }
		public int Perception { get; private set; }
		public int Intellect { get; private set; }
		public int Resolve { get; private set; }

		public int GetAttributeBonus(AttributeType attribute)
		{
			// Maps an attribute to its field; any other AttributeType value yields 0, and a race
			// with all fields unset gives 0 for everything.
			switch (attribute)
			{
				case AttributeType.Might:
					return Might;
				case AttributeType.Constitution:
					return Constitution;
				case AttributeType.Dexterity:
					return Dexterity;
				case AttributeType.Perception:
					return Perception;
				case AttributeType.Intellect:
					return Intellect;
				case AttributeType.Resolve:
					return Resolve;
				default:
					return 0;
			}
		}
		public int Description { get; private set; } = -1;

		private static RaceComponent s_empty = null;
	}
}
