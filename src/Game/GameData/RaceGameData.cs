/*
 * Game data record for a race. It forwards its names, icon, type and attribute bonuses to a
 * RaceComponent linked by AssignComponentLinks, with RaceComponent.Empty used when none is found.
 * It also serves as display name, icon, inspectable and ability tooltip content: the inspect
 * window is large, the tooltip and flavor text are the race's Description, and the stat block is
 * built from its attribute bonuses. Operators let a record be cast to a Race and compared with
 * one.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A race a character can belong to, with its attribute bonuses.
	/// </summary>
	public class RaceGameData : GameDataObject, IDisplayName, IIcon, IInspectable, IAbilityTooltipContent
	{
		public const string DataTypeID = "37eea51b-a8a6-5844-858f-2efd6d172bfd";

		public RaceGameData() {}

		public static RaceGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RaceGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public RaceComponent RaceComponent { get; private set; }

		public int DisplayName { get { return RaceComponent.DisplayName; } }
		public string GetDisplayName() { return RaceComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return RaceComponent.GetDisplayName(gender); }
		public string GetDisplayNamePlural() { return RaceComponent.GetDisplayNamePlural(); }
		public SpriteKey GetSpriteIcon() { return RaceComponent.GetSpriteIcon(); }
		public Race Type { get { return RaceComponent.Type; } }
		public bool IsKith { get { return RaceComponent.IsKith; } }
		public List<SubraceGameData> CharacterCreationSubraces { get { return RaceComponent.CharacterCreationSubraces; } }
		public int Might { get { return RaceComponent.Might; } }
		public int Constitution { get { return RaceComponent.Constitution; } }
		public int Dexterity { get { return RaceComponent.Dexterity; } }
		public int Perception { get { return RaceComponent.Perception; } }
		public int Intellect { get { return RaceComponent.Intellect; } }
		public int Resolve { get { return RaceComponent.Resolve; } }
		public int GetAttributeBonus(AttributeType attribute) { return RaceComponent.GetAttributeBonus(attribute); }

		public static explicit operator Race(RaceGameData race)
		{
			// A null record casts to Race.None.
			return race == null ? Race.None : race.Type;
		}

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public int Description { get { return RaceComponent.Description; } }

		public string GetFlavorText()
		{
			// Description is looked up in the display name's string table, always in neuter form;
			// an index of -1 gives an empty string.
			return Description < 0 ? string.Empty : StringTableManager.GetText(RaceComponent.DisplayNameStringTable, Description, Gender.Neuter);
		}

		public string GetStatBlock(GameObject owner)
		{
			// Passes GetAttributeBonus as a delegate for CharacterOptionText.AttributeBonuses to
			// call.
			return CharacterOptionText.AttributeBonuses(GetAttributeBonus);
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Large;
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			return GetFlavorText();
		}

		public static bool operator ==(RaceGameData race, Race type)
		{
			// Unlike the cast, a null record never equals any Race: (Race)null is Race.None, yet
			// null == Race.None is false and null != Race.None is true.
			return !ReferenceEquals(race, null) && race.Type == type;
		}

		public static bool operator !=(RaceGameData race, Race type)
		{
			return !(race == type);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			RaceComponent = GetComponent(typeof(RaceComponent)) as RaceComponent;
			if (RaceComponent == null) RaceComponent = Game.GameData.RaceComponent.Empty;
		}

		private static RaceGameData s_empty = null;
	}
}
