/*
 * Describes one bestiary entry and turns its data into text for the bestiary screen.
 * GetStatByIndex is the central path: it first asks BestiaryManager whether the stat is revealed,
 * then builds text from override damage, equipment, ability unlocks or the linked character stats.
 * The class is also its own IFormatProvider and ICustomFormatter, so format items can name
 * IndexableStat members. As a tree-list node, its children are the visible entries BestiaryManager
 * reports for it, and an entry counts as visible when any descendant is.
 */
using Game.UI;
using Onyx;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;

namespace Game.GameData
{
    public class BestiaryEntryGameData : GameDataObject, IFormatProvider, ICustomFormatter, ITreeListContentWithChildren
    {
		public const string DataTypeID = "fc1cbcae-4d42-44bd-a8a0-cae9fb2cc9ce";
		public const string BundleName = "characters";
		
		public BestiaryEntryGameData() {}
		
		/// <summary>
		/// A shared placeholder built on first access and returned on every later read;
		/// BestiaryEntryGameDataReference caches it when a lookup fails.
		/// </summary>
		public static BestiaryEntryGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BestiaryEntryGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BestiaryEntryComponent BestiaryEntryComponent { get; private set; } 

		public CharacterStatsGameData CharacterStats { get { return BestiaryEntryComponent.CharacterStats; } }
		public Guid CharacterStatsID { get { return BestiaryEntryComponent.CharacterStatsID; } }
		public int KillsToMaster { get { return BestiaryEntryComponent.KillsToMaster; } }
		public float ExperienceMultiplier { get { return BestiaryEntryComponent.ExperienceMultiplier; } }
		public BestiaryEntryGameData ParentObject { get { return BestiaryEntryComponent.ParentObject; } }
		public Guid ParentObjectID { get { return BestiaryEntryComponent.ParentObjectID; } }
		public string PicturePath { get { return BestiaryEntryComponent.PicturePath; } }
		public int Description { get { return BestiaryEntryComponent.Description; } }
		public string GetDescription() { return BestiaryEntryComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return BestiaryEntryComponent.GetDescription(gender); }
		public bool OverrideDamage { get { return BestiaryEntryComponent.OverrideDamage; } }
		public DamageData PrimaryDamage { get { return BestiaryEntryComponent.PrimaryDamage; } }
		public DamageData SecondaryDamage { get { return BestiaryEntryComponent.SecondaryDamage; } }
		public BestiaryRevealPointOverride[] OverrideRevealPoints { get { return BestiaryEntryComponent.OverrideRevealPoints; } }

        /// <summary>
        /// A missing BestiaryEntryComponent is replaced by BestiaryEntryComponent.Empty, so the
        /// forwarding properties above read that instead of a null component.
        /// </summary>
        public override void AssignComponentLinks ()
        {
            base.AssignComponentLinks();
			BestiaryEntryComponent = GetComponent(typeof(BestiaryEntryComponent)) as BestiaryEntryComponent;
			if (BestiaryEntryComponent == null) BestiaryEntryComponent = Game.GameData.BestiaryEntryComponent.Empty;
		}
		/// <summary>
		/// Scales the global bestiary experience by this entry's multiplier and rounds down: 0.75
		/// times 10 gives 7.5, which returns 7.
		/// </summary>
		public int TotalExperienceGained
		{
			get
			{
				return Mathf.FloorToInt(ExperienceMultiplier * ExperienceTable.GameData.BestiaryExperience);
			}
		}

		/// <summary>
		/// An entry whose parent is null or empty sits at the top of the bestiary tree.
		/// </summary>
		public bool IsTopLevel
		{
			get
			{
				return DataObject.IsNullOrEmpty(ParentObject);
			}
		}

		/// <summary>
		/// Queries the manager on every read and counts children whether or not they are visible.
		/// </summary>
		public bool HasChildren
		{
			get
			{
				return BestiaryManager.Instance.GetChildren(this).Any();
			}
		}

		/// <summary>
		/// Returns object because the Kills case passes through the manager's kill count and the
		/// default case passes through whatever the character stats return; Format calls ToString
		/// on the result.
		/// </summary>
		public object GetStatByIndex(IndexableStat stat)
		{
			if (!BestiaryManager.Instance.CanSeeStat(this, stat))
			{
				// A stat the player has not revealed shows GUI text 301 in place of its value.
				return GuiStringTable.GetText(301);
			}

			switch (stat)
			{
				case IndexableStat.Description:
				{
					return GetDescription(Gender.Neuter);
				}
				case IndexableStat.PrimaryDamage:
				case IndexableStat.SecondaryDamage:
				{
					// With OverrideDamage set, the entry's own damage data is shown, and a maximum
					// of zero or less shows GUI text 343; otherwise the damage is read from
					// equipment.
					if (OverrideDamage)
					{
						DamageData damage = (stat == IndexableStat.PrimaryDamage) ? PrimaryDamage : SecondaryDamage;

						if (damage.Maximum > 0)
						{
							return damage.GetString(null);
						}
						else
						{
							return GuiStringTable.GetText(343);
						}
					}
					else
					{
						return GetEquipmentDamage(stat, true);
					}
				}
				case IndexableStat.Abilities:
				case IndexableStat.Immunities:
				case IndexableStat.Resistances:
				case IndexableStat.Weaknesses:
				{
					// Builds one line per ability unlock on the character's progression table: a
					// game-data link with the ability's name, followed by its full description
					// when its description index is zero or more.
					var sb = new StringBuilder();
					ProgressionUnlockableGameData ability = null;
					GenericAbilityGameData generic = null;
					IDisplayName display = null;
					for (int i = 0; i < CharacterStats.CharacterProgressionTable.AbilityUnlocks.Length; ++i)
					{
						ability = CharacterStats.CharacterProgressionTable.AbilityUnlocks[i].AddAbility;
						if (DataObject.IsNullOrEmpty(ability))
						{
							continue;
						}

						generic = ability as GenericAbilityGameData;
						display = ability as IDisplayName;

						// immunities/resistances/weaknesses
						if (generic != null && generic.HideFromUI)
						{
							continue;
						}

						// Immunities, Resistances and Weaknesses keep only abilities that carry
						// the matching keyword from GlobalReferencesGameData, and a null or empty
						// keyword matches nothing. Abilities applies no keyword filter here, so
						// its list also includes immunities and the others. No prerequisites are
						// checked here, unlike in GetEntryAbilities.
						if (stat != IndexableStat.Abilities)
						{
							bool immunity = generic != null
								&& !DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.ImmunityKeyword)
								&& generic.HasKeyword(GlobalReferencesGameData.Instance.ImmunityKeyword);

							if (stat == IndexableStat.Immunities && !immunity)
							{
								continue;
							}

							bool resistance = generic != null
								&& !DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.ResistanceKeyword)
								&& generic.HasKeyword(GlobalReferencesGameData.Instance.ResistanceKeyword);

							if (stat == IndexableStat.Resistances && !resistance)
							{
								continue;
							}

							bool weakness = generic != null
								&& !DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.WeaknessKeyword)
								&& generic.HasKeyword(GlobalReferencesGameData.Instance.WeaknessKeyword);

							if (stat == IndexableStat.Weaknesses && !weakness)
							{
								continue;
							}
						}

						if (generic != null && generic.Description >= 0)
						{
							sb.AppendLine(TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, ability.ID.ToString(), IDisplayNameUtilities.GetName(display)) + ": " + generic.GetFullDescription());
						}
						else
						{
							sb.AppendLine(TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, ability.ID.ToString(), IDisplayNameUtilities.GetName(display)));
						}
					}

					// An empty list shows GUI text 343; otherwise the trailing line break left by
					// AppendLine is trimmed.
					if (sb.Length == 0)
					{
						return GuiStringTable.GetText(343);
					}
					else
					{
						return sb.ToString().Trim();
					}
				}
				case IndexableStat.Race:
				{
					return CharacterStats.Race.GetDisplayName(CharacterStats.Gender);
				}
				case IndexableStat.Picture:
				{
					return PicturePath;
				}
				case IndexableStat.Kills:
				{
					return BestiaryManager.Instance.GetKillCount(this);
				}
				// Name, and every other stat without its own case, is read from the character
				// stats by index.
				default:
				{
					return CharacterStats.GetPropertyByIndex(stat);
				}
			}
		}

		/// <summary>
		/// Returning itself lets one object act as both provider and formatter, so string.Format
		/// called with this instance sends each format item to Format.
		/// </summary>
		public object GetFormat(Type formatType)
		{
			return this;
		}

		/// <summary>
		/// Compares the trimmed format text with each IndexableStat name and casts the matching
		/// position back to the enum. Enum.GetNames lists names in value order, so this works only
		/// while the enum values run 0, 1, 2 and so on without gaps. For example, "{0:Race}" with
		/// an entry as the argument returns that entry's race text.
		/// </summary>
		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			BestiaryEntryGameData data = arg as BestiaryEntryGameData;
			if (data != null)
			{
				for (int i = 0; i < m_IndexableNames.Length; ++i)
				{
					if (StringUtility.EqualOrdinal(m_IndexableNames[i], format.Trim(), true))
					{
						return data.GetStatByIndex((IndexableStat)i).ToString();
					}
				}
				Debug.LogError("Format parameter '" + format + "' not recognized.");
				return string.Empty;
			}
			// Any other argument, including null, throws.
			throw new InvalidOperationException("Tried to use BestiaryFormatter to format an object that wasn't a BestiaryEntryGameData.");
		}

		/// <summary>
		/// Gets the visible abilities of the kind given by include when exclusive is set; otherwise all visible abilities.
		/// </summary>
		public List<ProgressionUnlockableGameData> GetEntryAbilities(bool exclusive, IndexableStat include)
		{
			List<ProgressionUnlockableGameData> allAbilities = new List<ProgressionUnlockableGameData>();

			ProgressionUnlockableGameData ability = null;
			GenericAbilityGameData generic = null;
			for (int i = 0; i < CharacterStats.CharacterProgressionTable.AbilityUnlocks.Length; ++i)
			{
				UnlockableAbility unlock = CharacterStats.CharacterProgressionTable.AbilityUnlocks[i];
				ability = CharacterStats.CharacterProgressionTable.AbilityUnlocks[i].AddAbility;
				if (DataObject.IsNullOrEmpty(ability))
				{
					continue;
				}

				// immunities/resistances/weaknesses
				generic = ability as GenericAbilityGameData;
				if (generic != null && generic.HideFromUI)
				{
					continue;
				}

				// With exclusive set, Abilities keeps only abilities that carry none of the three
				// keywords, and each of the other three kinds keeps only abilities with its own
				// keyword; any other include value filters nothing out. Hidden abilities are
				// dropped either way.
				if (exclusive)
				{
					bool isImmunity = generic != null
						&& !DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.ImmunityKeyword)
						&& generic.HasKeyword(GlobalReferencesGameData.Instance.ImmunityKeyword);
						
					bool isResistance = generic != null
						&& !DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.ResistanceKeyword)
						&& generic.HasKeyword(GlobalReferencesGameData.Instance.ResistanceKeyword);

					bool isWeakness = generic != null
						&& !DataObject.IsNullOrEmpty(GlobalReferencesGameData.Instance.WeaknessKeyword)
						&& generic.HasKeyword(GlobalReferencesGameData.Instance.WeaknessKeyword);

					if (include == IndexableStat.Abilities && (isImmunity || isResistance || isWeakness))
					{
						continue;
					}
					else if (include == IndexableStat.Immunities && !isImmunity)
					{
						continue;
					}
					else if (include == IndexableStat.Resistances && !isResistance)
					{
						continue;
					}
					else if (include == IndexableStat.Weaknesses && !isWeakness)
					{
						continue;
					}
				}

				// prerequisites for ability showing
				if (unlock.Prerequisites != null && (CharacterStats.BaseClassLevel + BestiarySettingsGameData.Instance.LevelScalingThresholdModifier) < unlock.Prerequisites.MinimumCharacterLevel)
				{
					continue;
				}

				// The conditional is evaluated again each time the list is built; the result is
				// not cached.
				if (unlock.Prerequisites != null && !ScriptManager.EvaluateExpression(unlock.Prerequisites.VisibilityConditional))
				{
					continue;
				}

				allAbilities.Add(ability);
			}

			return allAbilities;
		}

		/// <summary>
		/// Returns true when the manager marks this entry visible or when any child is visible. The
		/// recursion reaches every descendant, and each level scans all entries from GetAllEntries.
		/// </summary>
		public bool IsVisible()
		{
			if (BestiaryManager.Instance.GetEntryVisible(this))
			{
				return true;
			}

			foreach (BestiaryEntryGameData entry in BestiaryManager.GetAllEntries())
			{
				if (entry.ParentObject == this && entry.IsVisible())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Reads damage from the first weapon set in at most two passes: first from the entry's own
		/// EquipmentSetComponent, then, through the recursive call below, from the one on its
		/// character stats.
		/// </summary>
		private string GetEquipmentDamage(IndexableStat stat, bool firstSearch)
		{
			EquipmentSetComponent equipment = null;
			if (firstSearch)
			{
				equipment = this.GetComponent<EquipmentSetComponent>();
			}
			else if (!DataObject.IsNullOrEmpty(CharacterStats))
			{
				equipment = CharacterStats.GetComponent<EquipmentSetComponent>();
			}
			else
			{
				return GuiStringTable.GetText(343);
			}

			if (equipment != null && equipment.WeaponSets.Length > 0)
			{
				WeaponGameData weapon = null;

				if (stat == IndexableStat.PrimaryDamage)
				{
					weapon = equipment.WeaponSets[0].PrimaryWeapon as WeaponGameData;
				}
				else
				{
					weapon = equipment.WeaponSets[0].SecondaryWeapon as WeaponGameData;
				}

				if (weapon != null)
				{
					AttackBaseGameData primaryAttack = weapon.Attack;

					if (primaryAttack != null)
					{
						// GUI format 445 receives the minimum and maximum written with "#0", so no
						// decimals are shown. The damage type's sprite tag follows, and the
						// alternate type's tag is appended unless that type is None.
						string damage = GuiStringTable.Format(445, primaryAttack.DamageData.Minimum.ToString("#0"), primaryAttack.DamageData.Maximum.ToString("#0"));
						damage += " " + UICharacterStatIconGetter.GetDamageTypeSpriteTag(primaryAttack.DamageData.DamageType);

						if (primaryAttack.DamageData.AlternateDamageType != DamageType.None)
						{
							damage += UICharacterStatIconGetter.GetDamageTypeSpriteTag(primaryAttack.DamageData.AlternateDamageType);
						}
						return damage;
					}
				}
			}

			// The first pass retries against the character stats, and the second pass returns GUI
			// text 343, so the recursion is never more than two calls deep.
			if (firstSearch)
			{
				return GetEquipmentDamage(stat, false);
			}
			else
			{
				return GuiStringTable.GetText(343);
			}
		}

		/// <summary>
		/// Goes through GetStatByIndex, so an unrevealed name shows the same placeholder as any
		/// other hidden stat.
		/// </summary>
		public string GetTreeListDisplayName()
		{
			return GetStatByIndex(IndexableStat.Name).ToString();
		}

		/// <summary>
		/// Adds only the visible children, sorted by their display names.
		/// </summary>
		public void LoadTreeListChildren(UITreeListItem intoItem)
		{
			IEnumerable<BestiaryEntryGameData> childEntries = BestiaryManager.Instance.GetChildren(this);
			childEntries = childEntries.Where(IsVisibleLambda);
			childEntries = childEntries.OrderBy((BestiaryEntryGameData entry) => { return entry.GetTreeListDisplayName(); });		
			
			foreach (var childEntry in childEntries)
			{
				intoItem.AddChild(childEntry);
			}
		}

		public static bool IsVisibleLambda(BestiaryEntryGameData data)
		{
			return data.IsVisible();
		}

		/// <summary>
		/// Computed once for the type; Format relies on its order matching the enum values.
		/// </summary>
		private static string[] m_IndexableNames = Enum.GetNames(typeof(IndexableStat));
		
		private static BestiaryEntryGameData s_empty = null;
	}
}
