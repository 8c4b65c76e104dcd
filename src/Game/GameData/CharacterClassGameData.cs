/*
 * Game data object for a character class that forwards nearly every member to its
 * CharacterClassComponent. It adds the display roles of its interfaces: a name, flavour text used
 * as tooltip content, a skill stat block and a large inspect window. AssignComponentLinks must run
 * first, resolving the component or the shared Empty one so the forwarders have a target. The type
 * block is always empty, and stat block effects come back unchanged.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A character class: its names, base stats and skill bonuses.
	/// </summary>
	public class CharacterClassGameData : GameDataObject, IDisplayName, IIcon, IInspectable, IAbilityTooltipContent
	{
		public const string DataTypeID = "023b3441-be0d-5e57-afcf-c14168bb4bd4";

		public CharacterClassGameData() {}

		public static CharacterClassGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterClassGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterClassComponent CharacterClassComponent { get; private set; }

		public int DisplayName { get { return CharacterClassComponent.DisplayName; } }
		public string GetDisplayName() { return CharacterClassComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CharacterClassComponent.GetDisplayName(gender); }
		public int PowerPoolName { get { return CharacterClassComponent.PowerPoolName; } }
		public string GetPowerPoolName() { return CharacterClassComponent.GetPowerPoolName(); }
		public string GetPowerPoolName(Gender gender) { return CharacterClassComponent.GetPowerPoolName(gender); }
		public int ClassTitle { get { return CharacterClassComponent.ClassTitle; } }
		public string GetClassTitle() { return CharacterClassComponent.GetClassTitle(); }
		public string GetClassTitle(Gender gender) { return CharacterClassComponent.GetClassTitle(gender); }
		public BaseStatsGameData BaseStats { get { return CharacterClassComponent.BaseStats; } }
		public Guid BaseStatsID { get { return CharacterClassComponent.BaseStatsID; } }
		public SkillValue[] SkillBonuses { get { return CharacterClassComponent.SkillBonuses; } }
		public SkillValue[] MulticlassedSkillBonuses { get { return CharacterClassComponent.MulticlassedSkillBonuses; } }
		public float ResourceConversionRate { get { return CharacterClassComponent.ResourceConversionRate; } }
		public bool ImprovedUnarmedAttack { get { return CharacterClassComponent.ImprovedUnarmedAttack; } }

		/// <summary>
		/// Sums the matching entries of SkillBonuses or MulticlassedSkillBonuses, so a skill listed
		/// twice counts twice.
		/// </summary>
		public int GetSkillBonus(SkillGameData skill) { return CharacterClassComponent.GetSkillBonus(skill); }
		public int GetMulticlassedSkillBonus(SkillGameData skill) { return CharacterClassComponent.GetMulticlassedSkillBonus(skill); }

		/// <summary>
		/// Picks the classes whose unarmed attacks are improved.
		/// </summary>
		public static readonly Func<CharacterClassGameData, bool> ImprovedUnarmedAttackLambda = characterClass => characterClass.ImprovedUnarmedAttack;

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public int Description { get { return CharacterClassComponent.Description; } }

		/// <summary>
		/// The description ID is looked up in the display name's table rather than a fixed Gui
		/// table, with Gender.Neuter. A negative ID gives string.Empty.
		/// </summary>
		public string GetFlavorText()
		{
			return Description < 0 ? string.Empty : StringTableManager.GetText(CharacterClassComponent.DisplayNameStringTable, Description, Gender.Neuter);
		}

		/// <summary>
		/// Always the single-class skill bonuses; owner is not used.
		/// </summary>
		public string GetStatBlock(GameObject owner)
		{
			return GetSkillStatBlock(owner, false);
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

		/// <summary>
		/// Both owner and advancedMode are ignored, so the tooltip is the flavour text alone.
		/// </summary>
		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			return GetFlavorText();
		}

		public bool RequireSubclass { get { return CharacterClassComponent.RequireSubclass; } }
		public AttributeRecommendation[] GodTierAttributes { get { return CharacterClassComponent.GodTierAttributes; } }
		public AttributeRecommendation[] ProTierAttributes { get { return CharacterClassComponent.ProTierAttributes; } }
		public int AccruedResourceName { get { return CharacterClassComponent.AccruedResourceName; } }
		public OEIFormats.OEIColor LightColor { get { return CharacterClassComponent.LightColor; } }
		public SpriteKey GetSpriteIcon() { return CharacterClassComponent.GetSpriteIcon(); }
		public SpriteKey GetPowerPoolIcon() { return CharacterClassComponent.GetPowerPoolIcon(); }
		public SpriteKey GetAccruedResourceIcon() { return CharacterClassComponent.GetAccruedResourceIcon(); }
		public string GetAccruedResourceName() { return CharacterClassComponent.GetAccruedResourceName(); }

		/// <summary>
		/// The skill bonuses the class gives, those of a class taken with another when the
		/// character has two.
		/// </summary>
		public string GetSkillStatBlock(GameObject owner, bool multiclassed)
		{
			// Chooses one of the two bonus arrays and hands it to
			// CharacterOptionText.SkillBonuses; owner is not used.
			return CharacterOptionText.SkillBonuses(multiclassed ? MulticlassedSkillBonuses : SkillBonuses);
		}

		/// <summary>
		/// The as cast yields null for a missing or wrongly typed component. That null is replaced
		/// by the shared Empty component, whose IDs are -1 and whose arrays are empty.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CharacterClassComponent = GetComponent(typeof(CharacterClassComponent)) as CharacterClassComponent;
			if (CharacterClassComponent == null) CharacterClassComponent = Game.GameData.CharacterClassComponent.Empty;
		}

		private static CharacterClassGameData s_empty = null;
	}
}
