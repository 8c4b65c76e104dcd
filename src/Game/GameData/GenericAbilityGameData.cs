/*
 * Exposes an ability record. AssignComponentLinks finds its GenericAbilityComponent, or the shared
 * Empty one, and each property forwards to it. On top of that it turns string table IDs into text,
 * picks the icon sprite and works out the target label: the attack's main target, or else a self
 * string. It also scales bounce counts through PowerLevelScaling and lists keywords. Negative
 * string IDs mean no text and give an empty string or the default self target.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Onyx;
using UnityEngine;
using Game.UI;

namespace Game.GameData
{
	/// <summary>
	/// An ability a character can have: its name, description and icon, how it is used (passive,
	/// modal, spell, uses per rest or encounter), the attack it makes and how it scales with power
	/// level.
	/// </summary>
	public class GenericAbilityGameData : ProgressionUnlockableGameData, IKeywordSource, IDisplayName, IIcon, IAbilityTooltipContent
	{
		public new const string DataTypeID = "5d2b0f5a-8c1e-4b7d-9e36-0a4f6c2e9b11";
		public const string BundleName = "abilities";

		public GenericAbilityGameData() {}

		/// <summary>
		/// Hides the base Empty with a lazily created instance of this type, kept in s_empty.
		/// </summary>
		public new static GenericAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs, so the forwarding properties below need that call
		/// to have happened first.
		/// </summary>
		public GenericAbilityComponent GenericAbilityComponent { get; private set; }

		public int DisplayName { get { return GenericAbilityComponent.DisplayName; } }
		public int Description { get { return GenericAbilityComponent.Description; } }
		public string Icon { get { return GenericAbilityComponent.Icon; } }
		public List<KeywordGameData> Keywords { get { return GenericAbilityComponent.Keywords; } }
		public CharacterClassGameData AbilityClass { get { return GenericAbilityComponent.AbilityClass; } }
		public Guid AbilityClassID { get { return GenericAbilityComponent.AbilityClassID; } }
		public int AbilityLevel { get { return GenericAbilityComponent.AbilityLevel; } }
		public bool IsPassive { get { return GenericAbilityComponent.IsPassive; } }
		public bool CanShapeAdjust { get { return GenericAbilityComponent.CanShapeAdjust; } }
		public bool IsModal { get { return GenericAbilityComponent.IsModal; } }
		public bool IsSpell { get { return GenericAbilityComponent.IsSpell; } }
		public bool IsCombatOnly { get { return GenericAbilityComponent.IsCombatOnly; } }
		public bool HideFromUI { get { return GenericAbilityComponent.HideFromUI; } }
		public ModalGroupGameData ModalGroup { get { return GenericAbilityComponent.ModalGroup; } }
		public Guid ModalGroupID { get { return GenericAbilityComponent.ModalGroupID; } }
		public PowerLevelScaling PowerLevelScaling { get { return GenericAbilityComponent.PowerLevelScaling; } }
		public EffectStackingOverride StackingRuleOverride { get { return GenericAbilityComponent.StackingRuleOverride; } }
		public int UsesPerRest { get { return GenericAbilityComponent.UsesPerRest; } }
		public int UsesPerEncounter { get { return GenericAbilityComponent.UsesPerEncounter; } }
		public int SelfTargetString { get { return GenericAbilityComponent.SelfTargetString; } }
		public AttackBaseGameData Attack { get { return GenericAbilityComponent.Attack; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// A missing component is replaced with the shared Empty one, so the record reads as
			// all defaults rather than null.
			GenericAbilityComponent = GetComponent(typeof(GenericAbilityComponent)) as GenericAbilityComponent;
			if (GenericAbilityComponent == null) GenericAbilityComponent = Game.GameData.GenericAbilityComponent.Empty;
		}

		public string GetName(Gender gender)
		{
			// The gender picks the gendered form of the text. A negative ID returns an empty
			// string without any table lookup.
			return DisplayName < 0 ? string.Empty : GuiStringTable.GetText(DisplayName, gender);
		}

		public SpriteKey GetSpriteIcon()
		{
			// Icon is passed as the sprite name in the ability icon atlas; UIAtlasManager resolves
			// it.
			return UIAtlasManager.Instance.GetKeyForDynamicSprite(DynamicAtlasType.SpellAbilityIcons, Icon);
		}

		public string GetFullDescription()
		{
			// Follows the same negative-ID rule as GetName, but the lookup takes no gender.
			return Description < 0 ? string.Empty : GuiStringTable.GetText(Description);
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			// Owner and advanced mode change nothing here; the tooltip is always the full
			// description.
			return GetFullDescription();
		}

		public FormattableTarget GetSelfTarget()
		{
			// A negative SelfTargetString uses the shared TARGET_SELF label. Any other value wraps
			// that string ID in a new FormattableTarget.
			return SelfTargetString < 0 ? StatBlockUtils.TARGET_SELF : new FormattableTarget(SelfTargetString);
		}

		/// <summary>
		/// Who the ability's effects land on: the main target of its attack, or the user when it
		/// makes no attack.
		/// </summary>
		public FormattableTarget GetAbilityTarget()
		{
			// An ability with no attack, as with the default component, falls back to
			// GetSelfTarget; otherwise null is passed on to GetMainTargetString.
			return Attack == null ? GetSelfTarget() : Attack.GetMainTargetString(null);
		}

		/// <summary>
		/// Subclasses add the effects they have beyond their attack and status effects.
		/// </summary>
		public virtual void GetAdditionalEffects(StringBuilder stringBuilder, GenericAbility instance, GameObject owner, StringEffects stringEffects, StatusEffectFormatMode mode)
		{
		}

		/// <summary>
		/// Adds BounceCountAdjustment per power level step; abilities that do not scale leave the
		/// count as it is.
		/// </summary>
		public AdjustedValue AdjustBounceCount(int bounceCount, int powerLevel, StatBreakdown breakdown)
		{
			// The raw count is wrapped first, so both return paths give an AdjustedValue.
			AdjustedValue result = new AdjustedValue(bounceCount);
			// Example: bounceCount 3 with empty scaling returns an AdjustedValue of 3, and
			// breakdown is never passed on.
			if (LevelScaling.IsNullOrEmpty(PowerLevelScaling))
			{
				return result;
			}
			// AbilityClass goes along with the power level and is never null, because the
			// component falls back to CharacterClassGameData.Empty.
			return LevelScaling.AdjustValue(PowerLevelScaling, result, PowerLevelScaling.BounceCountAdjustment, powerLevel, AbilityClass, breakdown);
		}

		public bool HasKeyword(KeywordGameData keyword)
		{
			// Runs a linear List.Contains over the keyword list, using the keyword type's
			// equality.
			return Keywords.Contains(keyword);
		}

		public IEnumerable<KeywordGameData> GetKeywords()
		{
			// Returns the component's own list, not a copy.
			return Keywords;
		}

		public string GetKeywordsDebugDisplay()
		{
			StringBuilder builder = new StringBuilder();
			// Output is the ability's DebugName, a colon, then each keyword's DebugName after a
			// space, e.g. "X: A B". With no keywords it is just "X:".
			builder.Append(DebugName).Append(':');
			for (int i = 0; i < Keywords.Count; i++)
			{
				builder.Append(' ').Append(Keywords[i].DebugName);
			}
			return builder.ToString();
		}

		private static GenericAbilityGameData s_empty = null;
	}
}
