/*
 * Presents a culture as a game data record: name, icon, attribute bonuses, description and allowed
 * backgrounds are read from the attached CultureComponent. It also answers the inspect window and
 * ability tooltip interfaces. Its stat block is built from the attribute bonuses and its tooltip
 * from the description. AssignComponentLinks must run before any of these members, since they read
 * the component directly; it falls back to the shared empty component.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A culture a character comes from, with its attribute bonuses.
	/// </summary>
	public class CultureGameData : GameDataObject, IDisplayName, IIcon, IInspectable, IAbilityTooltipContent
	{
		public const string DataTypeID = "99f89053-9f2f-5ec0-a28e-821648f2868e";

		public CultureGameData() {}

		public static CultureGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CultureGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CultureComponent CultureComponent { get; private set; }

		public int DisplayName { get { return CultureComponent.DisplayName; } }
		public string GetDisplayName() { return CultureComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CultureComponent.GetDisplayName(gender); }
		public SpriteKey GetSpriteIcon() { return CultureComponent.GetSpriteIcon(); }
		public int Might { get { return CultureComponent.Might; } }
		public int Constitution { get { return CultureComponent.Constitution; } }
		public int Dexterity { get { return CultureComponent.Dexterity; } }
		public int Perception { get { return CultureComponent.Perception; } }
		public int Intellect { get { return CultureComponent.Intellect; } }
		public int Resolve { get { return CultureComponent.Resolve; } }
		public int GetAttributeBonus(AttributeType attribute) { return CultureComponent.GetAttributeBonus(attribute); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public int Description { get { return CultureComponent.Description; } }

		public string GetFlavorText()
		{
			// Uses the display name's string table for the description as well; a negative ID,
			// which is the default, gives an empty string.
			return Description < 0 ? string.Empty : StringTableManager.GetText(CultureComponent.DisplayNameStringTable, Description, Gender.Neuter);
		}

		public string GetStatBlock(GameObject owner)
		{
			// Passes GetAttributeBonus as a delegate so CharacterOptionText can ask for bonuses by
			// attribute; owner is not used.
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
			// Both tooltip modes show the same text, the culture's description, and owner and
			// advancedMode are ignored.
			return GetFlavorText();
		}

		public List<BackgroundGameData> CharacterCreationBackgrounds { get { return CultureComponent.CharacterCreationBackgrounds; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CultureComponent = GetComponent(typeof(CultureComponent)) as CultureComponent;
			if (CultureComponent == null) CultureComponent = Game.GameData.CultureComponent.Empty;
		}

		private static CultureGameData s_empty = null;
	}
}
