/*
 * Provides read-only character stats from game data, and a serializable reference that resolves to
 * them by ID. CharacterStatsGameData finds its CharacterStatsComponent in AssignComponentLinks and
 * forwards most of its properties to it, so that call must run before any property is read. On top
 * of that stored data it derives attributes, defenses, accuracy and health without needing a live
 * character, and GetPropertyByIndex exposes these as boxed values for display. The reference type
 * looks up its target through ResourceManager on first use, caches it, and falls back to the
 * shared Empty instance when the lookup fails.
 */
using Onyx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterStatsGameData : GameDataObject, IHasCharacterClasses, IDisplayName, IGender
	{
		/// <summary>
		/// The same ID string feeds s_dataTypeIDs in CharacterStatsGameDataReference, which reports
		/// the data type a reference accepts.
		/// </summary>
		public const string DataTypeID = "48c4ccd4-1767-42d1-9485-8401c6a7bafb";
		public const string BundleName = "characters";

		private static CharacterStatsGameData s_empty;
		/// <summary>
		/// Built on first access and then shared by every caller; the reference class hands it out
		/// whenever a lookup by ID fails.
		/// </summary>
		public static CharacterStatsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterStatsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs. Every forwarding property below dereferences it,
		/// so reading one earlier throws NullReferenceException.
		/// </summary>
		public CharacterStatsComponent CharacterStatsComponent { get; private set; }

		public int DisplayName
		{
			get { return CharacterStatsComponent.DisplayName; }
		}
		
		public string GetDisplayName()
		{
			return CharacterStatsComponent.GetDisplayName();
		}

		public string GetDisplayName(Gender gender)
		{
			return CharacterStatsComponent.GetDisplayName(gender);
		}

		/// <summary>
		/// Each forwarding property reads the component at call time rather than storing its own
		/// value.
		/// </summary>
		public Gender Gender { get { return CharacterStatsComponent.Gender; } }
		public RaceGameData Race { get { return CharacterStatsComponent.Race; } }
		public Guid RaceID { get { return CharacterStatsComponent.RaceID; } }
		public SubraceGameData Subrace { get { return CharacterStatsComponent.Subrace; } }
		public Guid SubraceID { get { return CharacterStatsComponent.SubraceID; } }
		public CultureGameData Culture { get { return CharacterStatsComponent.Culture; } }
		public Guid CultureID { get { return CharacterStatsComponent.CultureID; } }
		public CharacterProgressionTableGameData CharacterProgressionTable { get { return CharacterStatsComponent.CharacterProgressionTable; } }
		public Guid CharacterProgressionTableID { get { return CharacterStatsComponent.CharacterProgressionTableID; } }

		public int BaseClassLevel { get { return CharacterStatsComponent.BaseClassLevel; } }

		public SpeakerGameData Speaker { get { return CharacterStatsComponent.Speaker; } }
		public Guid SpeakerID { get { return CharacterStatsComponent.SpeakerID; } }
		public ArmorMaterial NakedArmorMaterial { get { return CharacterStatsComponent.NakedArmorMaterial; } }
		public CreatureTypeGameData CreatureTypeGD { get { return CharacterStatsComponent.CreatureTypeGD; } }
		public Guid CreatureTypeGDID { get { return CharacterStatsComponent.CreatureTypeGDID; } }
		public BestiaryEntryGameData BestiaryEntry { get { return CharacterStatsComponent.BestiaryEntry; } }
		public Guid BestiaryEntryID { get { return CharacterStatsComponent.BestiaryEntryID; } }
		public BackgroundGameData Background { get { return CharacterStatsComponent.Background; } }
		public Guid BackgroundID { get { return CharacterStatsComponent.BackgroundID; } }
		public List<KeywordGameData> Keywords { get { return CharacterStatsComponent.Keywords; } }
		public int BaseMight { get { return CharacterStatsComponent.BaseMight; } }
		public int BaseConstitution { get { return CharacterStatsComponent.BaseConstitution; } }
		public int BaseDexterity { get { return CharacterStatsComponent.BaseDexterity; } }
		public int BasePerception { get { return CharacterStatsComponent.BasePerception; } }
		public int BaseIntellect { get { return CharacterStatsComponent.BaseIntellect; } }
		public int BaseResolve { get { return CharacterStatsComponent.BaseResolve; } }
		public SkillValue[] SkillsList { get { return CharacterStatsComponent.SkillsList; } }
		public bool ImmuneToEngagement { get { return CharacterStatsComponent.ImmuneToEngagement; } }
		public bool ImmuneToAttacks { get { return CharacterStatsComponent.ImmuneToAttacks; } }
		public PerceptionAdjustment PerceptionType { get { return CharacterStatsComponent.PerceptionType; } }
		public StealthDetectionGameData StealthDetection { get { return CharacterStatsComponent.StealthDetection; } }
		public Guid StealthDetectionID { get { return CharacterStatsComponent.StealthDetectionID; } }
		public ChangeStrengthGameData StealingAdjustment { get { return CharacterStatsComponent.StealingAdjustment; } }
		public Guid StealingAdjustmentID { get { return CharacterStatsComponent.StealingAdjustmentID; } }
		public int StartingMaxEngageableEnemyCount { get { return CharacterStatsComponent.StartingMaxEngageableEnemyCount; } }
		public float StartingAttackSpeedMultiplier { get { return CharacterStatsComponent.StartingAttackSpeedMultiplier; } }
		public float StartingRateOfFireMultiplier { get { return CharacterStatsComponent.StartingRateOfFireMultiplier; } }
		public float StartingReloadTimeMultiplier { get { return CharacterStatsComponent.StartingReloadTimeMultiplier; } }
		public PersonalityGameData Personality { get { return CharacterStatsComponent.Personality; } }
		public Guid PersonalityID { get { return CharacterStatsComponent.PersonalityID; } }
		public AnimationAudioEventListGameData AnimationAudioEventList { get { return CharacterStatsComponent.AnimationAudioEventList; } }
		public Guid AnimationAudioEventListID { get { return CharacterStatsComponent.AnimationAudioEventListID; } }
		public int MinLevelAdjustment { get { return CharacterStatsComponent.MinLevelAdjustment; } }
		public int MaxLevelAdjustment { get { return CharacterStatsComponent.MaxLevelAdjustment; } }
		public bool IsNamedCharacter { get { return CharacterStatsComponent.IsNamedCharacter; } }

		/// <summary>
		/// The base class links run first, then the stats component is looked up on this object. If
		/// no component is found, the shared Empty component is put in its place, so the forwarding
		/// properties never see null after this call.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			
			CharacterStatsComponent = GetComponent(typeof(CharacterStatsComponent)) as CharacterStatsComponent;
			if (CharacterStatsComponent == null)
			{
				CharacterStatsComponent = GameData.CharacterStatsComponent.Empty;
			}
		}

		/// <summary>
		/// Creature type takes precedence over the progression table's default class. For example,
		/// a creature with both set uses CreatureTypeGD.BaseStats. With neither set,
		/// BaseStatsGameData.Empty is returned rather than null.
		/// </summary>
		public BaseStatsGameData DefaultBaseStats
		{
			get
			{
				if (!IsNullOrEmpty(CreatureTypeGD)) return CreatureTypeGD.BaseStats;
				if (!IsNullOrEmpty(CharacterProgressionTable) && !IsNullOrEmpty(CharacterProgressionTable.DefaultClass)) return CharacterProgressionTable.DefaultClass.BaseStats;
				return BaseStatsGameData.Empty;
			}
		}

		/// <summary>
		/// Returns the stored BaseClassLevel, not a live character's level.
		/// </summary>
		public int GetCharacterLevel()
		{
			int level = BaseClassLevel;
			return level;
		}
        
		/// <summary>
		/// Linear in level, then scaled by the difficulty multiplier. Example: MaxHealth 40,
		/// HealthPerLevel 10, level 5 gives (40 + 4 × 10) = 80 before the multiplier. Level 1
		/// yields MaxHealth unchanged.
		/// </summary>
		public float GetBaseMaxHealth(int level, bool isPartyMember)
		{
			return (DefaultBaseStats.MaxHealth + (level - 1) * DefaultBaseStats.HealthPerLevel) * CharacterStatsUtility.GetDifficultyHealthMult(isPartyMember);
		}

		/// <summary>
		/// With no instance, the result comes from DefaultBaseStats. With an instance, the
		/// instance's own creature type or its classes are used instead of this data's.
		/// </summary>
		public int CalculateBaseStatsBaseDefense(DefenseType defenseType, CharacterStats instance, StatBreakdown breakdown = null)
		{
			if (instance != null)
			{
				// A creature type on the live instance overrides its class data completely.
				if (!IsNullOrEmpty(instance.CreatureType))
				{
					return instance.CreatureType.BaseStats.GetBaseDefense(defenseType);
				}

				int sum = 0;
				int count = 0;
				// Only entries with non-empty class data and a level entry that HasClass are
				// averaged. If none qualify, count stays 0 and 0 is returned.
				foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> levelData in instance.GetAllClassLevelData())
				{
					CharacterClassGameData classData = levelData.Key;
					if (!IsNullOrEmpty(classData) && levelData.Value.HasClass())
					{
						sum += classData.BaseStats.GetBaseDefense(defenseType);
						count++;
					}
				}

				if (count > 0)
				{
					// Integer division truncates: defenses 25 and 30 over two classes give 27.
					sum = (sum / count);
				}

				return sum;
			}

			return DefaultBaseStats.GetBaseDefense(defenseType);
		}

		//null instance means that we want the default value for base stuff
		public int CalculateBaseDefense(DefenseType defenseType, CharacterStats instance, StatBreakdown breakdown = null)
		{
			// The base-value label in the breakdown is replaced with the instance's class title
			// only when a class title string ID exists (>= 0).
			if (breakdown != null)
			{
				if (instance != null && IHasCharacterClassesUtility.GetClassTitleStringID(instance) >= 0)
				{
					breakdown.OverrideBaseValueString = instance.CharacterClassTitle;
				}
			}

			// The base value comes first; the level bonus is then added on top. The `!instance`
			// tests here and below choose stored data (GetCharacterLevel, CalculateBaseAttribute)
			// when no live character is given, and the instance's level and attributes otherwise.
			int value = StatBreakdown.SetBaseValue(breakdown, CalculateBaseStatsBaseDefense(defenseType, instance, breakdown));
			value += StatBreakdown.AddAdditiveBonus(breakdown, CharacterStatsUtility.GetDefenseBonusFromLevel(!instance ? GetCharacterLevel() : instance.Level), StringTableType.Gui, 373);

			// Deflect uses Resolve through its own deflection formula. Each of the other three
			// defenses adds one bonus per paired attribute. Any other defense type gets only the
			// base and level parts.
			switch (defenseType)
			{
				case DefenseType.Deflect:
					value += StatBreakdown.AddAdditiveBonus(breakdown, CharacterStatsUtility.GetStatBonusDeflection(!instance ? CalculateBaseAttribute(AttributeType.Resolve) : instance.CalculateAttribute(AttributeType.Resolve, null)),
						StringTableType.Gui, GuiStringTable.GetAttributeTypeID(AttributeType.Resolve));
					break;
				case DefenseType.Fortitude:
					value += AddBaseDefenseBonus(AttributeType.Might, instance, breakdown);
                    value += AddBaseDefenseBonus(AttributeType.Constitution, instance, breakdown);
					break;
				case DefenseType.Reflex:
					value += AddBaseDefenseBonus(AttributeType.Dexterity, instance, breakdown);
					value += AddBaseDefenseBonus(AttributeType.Perception, instance, breakdown);
					break;
				case DefenseType.Will:
					value += AddBaseDefenseBonus(AttributeType.Intellect, instance, breakdown);
					value += AddBaseDefenseBonus(AttributeType.Resolve, instance, breakdown);
					break;
			}

			return value;
		}

        /// <summary>
        /// Takes the attribute from the live instance if one is given, or from stored data
        /// otherwise. It then turns the value into a defense bonus and records it in the breakdown
        /// under that attribute's label.
        /// </summary>
        private int AddBaseDefenseBonus(AttributeType attribute, CharacterStats instance, StatBreakdown breakdown = null)
        {
            int attVal = !instance ? CalculateBaseAttribute(attribute) : instance.CalculateAttribute(attribute, null);
            return StatBreakdown.AddAdditiveBonus(
                breakdown, 
                CharacterStatsUtility.GetStatDefenseTypeBonus(attVal),
                StringTableType.Gui, GuiStringTable.GetAttributeTypeID(attribute));
        }

		/// <summary>
		/// Uses only stored data (BaseClassLevel, Perception from base, race and culture) so it can
		/// run outside a live character. The better of melee and ranged accuracy bonus is taken,
		/// not both.
		/// </summary>
		public int CalculateBaseAccuracyForBestiary()
		{
			int value = 0;
			value += CharacterStatsUtility.GetAccuracyBonusFromLevel(BaseClassLevel);
			value += CharacterStatsUtility.GetStatBonusAccuracy(CalculateBaseAttribute(AttributeType.Perception));
			value += Mathf.Max(DefaultBaseStats.MeleeAccuracyBonus, DefaultBaseStats.RangedAccuracyBonus);
			// Without a GameState instance no difficulty is known, so the enemy difficulty bonus
			// is skipped. When present, EnemyDifficultyAdjustments is indexed by the difficulty's
			// integer value and needs an entry for each difficulty.
			if (GameState.Instance)
			{
				value += GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)(GameState.Instance.Difficulty)].AccuracyBonus;
			}
			return value;
		}

		/// <summary>
		/// Sums the stored base value with the race and culture modifiers, then clamps the result
		/// to at least 1. Example: base 10, race −2, culture −10 gives −2, clamped to 1. Race and
		/// Culture must be non-null. Any attribute type not listed throws NotImplementedException.
		/// </summary>
		public int CalculateBaseAttribute(AttributeType attribute)
		{
			switch (attribute)
			{
				case AttributeType.Constitution:
					return Mathf.Max(1, BaseConstitution + Race.Constitution + Culture.Constitution);
				case AttributeType.Dexterity:
					return Mathf.Max(1, BaseDexterity + Race.Dexterity + Culture.Dexterity);
				case AttributeType.Intellect:
					return Mathf.Max(1, BaseIntellect + Race.Intellect + Culture.Intellect);
				case AttributeType.Might:
					return Mathf.Max(1, BaseMight + Race.Might + Culture.Might);
				case AttributeType.Perception:
					return Mathf.Max(1, BasePerception + Race.Perception + Culture.Perception);
				case AttributeType.Resolve:
					return Mathf.Max(1, BaseResolve + Race.Resolve + Culture.Resolve);
				default:
					throw new NotImplementedException();
			}
		}

		/// <summary>
		/// Armor comes from an EquipmentSetComponent on this same object. If that component is
		/// absent, the rating is 0 and the breakdown is left untouched.
		/// </summary>
		public float CalculateArmorRating(DamageType dmgType, StatBreakdown breakdown = null )
		{
			EquipmentSetComponent eqSet = this.GetComponent<EquipmentSetComponent>();
			if (eqSet != null)
			{
				return eqSet.CalculateArmorRating( dmgType, null, breakdown );
			}

			return 0;
		}

		/// <summary>
		/// The boxed result type depends on the stat. Name, Health and SpecialArmorRatings return
		/// strings, with Health rounded by the "#0" format. Most others return ints, Race returns
		/// the race data, and unlisted stats return null. Defenses are computed with a null
		/// instance, so they use stored data only. Health is computed as a non-party member at the
		/// stored level.
		/// </summary>
		public object GetPropertyByIndex(IndexableStat stat)
		{
			EquipmentSetComponent eqSet = GetComponent<EquipmentSetComponent>();

			switch (stat)
			{
				case IndexableStat.Name:
					return GetDisplayName(Gender);

				case IndexableStat.Level:
					return GetCharacterLevel();

				case IndexableStat.Health:
					return GetBaseMaxHealth(GetCharacterLevel(), false).ToString("#0");
				                 
				case IndexableStat.Accuracy:
					return CalculateBaseAccuracyForBestiary();

				case IndexableStat.Might:
					return CalculateBaseAttribute(AttributeType.Might);

				case IndexableStat.Dexterity:
					return CalculateBaseAttribute(AttributeType.Dexterity);

				case IndexableStat.Resolve:
					return CalculateBaseAttribute(AttributeType.Resolve);

				case IndexableStat.Intellect:
					return CalculateBaseAttribute(AttributeType.Intellect);

				case IndexableStat.Constitution:
					return CalculateBaseAttribute(AttributeType.Constitution);

				case IndexableStat.Perception:
					return CalculateBaseAttribute(AttributeType.Perception);

				case IndexableStat.Deflection:
					return CalculateBaseDefense(DefenseType.Deflect, null);

				case IndexableStat.Fortitude:
					return CalculateBaseDefense(DefenseType.Fortitude, null);

				case IndexableStat.Reflexes:
					return CalculateBaseDefense(DefenseType.Reflex, null);

				case IndexableStat.Will:
					return CalculateBaseDefense(DefenseType.Will, null);

				case IndexableStat.ArmorRating:
					// The cast to object keeps the branches apart. Without it the ternary would be
					// typed float, and the fallback would box as 0f instead of the int 0.
					return eqSet != null ? (object)eqSet.CalculateArmorRating(DamageType.All, null) : 0;

				// Lists only the damage types that differ from the all-damage rating. An immune
				// type gets the text from string 2187 instead of a number. Example: all-damage
				// rating 10 and Pierce 15 adds "Pierce: 15", while types at 10 are left out.
				// Returns an empty string with no equipment set.
				case IndexableStat.SpecialArmorRatings:
					if (eqSet != null)
					{
						float baseAR = eqSet.CalculateArmorRating(DamageType.All, null);

						List<string> textList = new List<string>();

						// The loop relies on DamageType ordering: every value from Slash up to,
						// but not including, Max is visited.
						for (DamageType dt = DamageType.Slash; dt < DamageType.Max; ++dt)
						{
							if (eqSet.IsImmuneToDamageType(dt))
							{
								textList.Add(GuiStringTable.GetDamageTypeString(dt) + ": " + GuiStringTable.GetText(2187));
							}
							else
							{
								float typeAR = eqSet.CalculateArmorRating(dt, null);
								if (typeAR != baseAR)
								{
									textList.Add(GuiStringTable.GetDamageTypeString(dt) + ": " + typeAR.ToString("#0"));
								}
							}
						}

						return TextUtils.Join(GuiStringTable.Comma(), textList, true, false);
					}
					return string.Empty;

				case IndexableStat.PrimaryDamage:
					throw new NotImplementedException();

				case IndexableStat.SecondaryDamage:
					throw new NotImplementedException();

				case IndexableStat.Abilities:
					throw new NotImplementedException();

				case IndexableStat.Immunities:
					throw new NotImplementedException();

				case IndexableStat.Resistances:
					throw new NotImplementedException();

				case IndexableStat.Weaknesses:
					throw new NotImplementedException();

				case IndexableStat.Race:
					return Race;

				default:
					return null;
			}
		}

		/// <summary>
		/// Built once on first call and cached, so later changes to the progression table or
		/// BaseClassLevel are not reflected. Both classes are given BaseClassLevel.
		/// CharacterProgressionTable must be non-null, and a null DefaultClass key would make the
		/// dictionary throw ArgumentNullException. If MultiClass is the same object as
		/// DefaultClass, the second assignment overwrites the first and one entry remains.
		/// </summary>
		public Dictionary<CharacterClassGameData, CharacterClassLevelData> GetAllClassLevelData()
		{
			if (m_classLevelData == null)
			{
				m_classLevelData = new Dictionary<CharacterClassGameData, CharacterClassLevelData>(2);
				m_classLevelData[CharacterProgressionTable.DefaultClass] = new CharacterClassLevelData(CharacterProgressionTable.DefaultClass);
				m_classLevelData[CharacterProgressionTable.DefaultClass].ClassLevel = BaseClassLevel;

				if (!IsNullOrEmpty(CharacterProgressionTable.MultiClass))
				{
					m_classLevelData[CharacterProgressionTable.MultiClass] = new CharacterClassLevelData(CharacterProgressionTable.MultiClass);
					m_classLevelData[CharacterProgressionTable.MultiClass].ClassLevel = BaseClassLevel;
				}
			}

			return m_classLevelData;
		}

		/// <summary>
		/// Null until GetAllClassLevelData first runs; the cache it holds is never cleared.
		/// </summary>
		private Dictionary<CharacterClassGameData, CharacterClassLevelData> m_classLevelData;

		/// <summary>
		/// Sums the six stored base attributes and subtracts 60. Example: all six at 10 gives 0;
		/// raising Might to 15 gives 5.
		/// </summary>
		public int GetTotalAttributePoints()
		{
			return (BaseConstitution + BaseDexterity + BaseIntellect + BaseMight + BasePerception + BaseResolve) - 60;
		}

		/// <summary>
		/// Identical to GetDisplayName(gender).
		/// </summary>
		public string GetName( Gender gender )
		{
			return GetDisplayName( gender );
		}
	}

	/// <summary>
	/// Holds only an ID, inherited from GameDataReference, and resolves the target object lazily
	/// the first time Data or CharacterStatsComponent is read.
	/// </summary>
	[System.Serializable]
	public class CharacterStatsGameDataReference : GameDataReference
	{
		/// <summary>
		/// GetDataTypes returns this same shared array on every call, so changing its contents
		/// would affect all references of this type.
		/// </summary>
		private static Guid[] s_dataTypeIDs = new Guid[] { new Guid(CharacterStatsGameData.DataTypeID) };
		public override Guid[] GetDataTypes()
		{
			return s_dataTypeIDs;
		}

		protected override GameDataObject GetGameDataObject()
		{
			return Data;
		}
		
		private CharacterStatsGameData m_data;
		/// <summary>
		/// After the first resolve m_data is never null, because AssignReference always stores
		/// either the found object or Empty. Later reads, including failed lookups cached as Empty,
		/// therefore skip the lookup.
		/// </summary>
		public CharacterStatsGameData Data
		{
			get
			{
				if (m_data != null)
				{
					return m_data;
				}

				AssignReference();
				return m_data;
			}
		}

		/// <summary>
		/// Converting a null reference throws NullReferenceException, since reference.Data is read
		/// without a check.
		/// </summary>
		public static implicit operator CharacterStatsGameData(CharacterStatsGameDataReference reference)
		{
			return reference.Data;
		}

		/// <summary>
		/// The base runs first, then the object is looked up by ID. A missing or mistyped object
		/// becomes Empty. While the application is playing, the ID is also reset to Guid.Empty; in
		/// the editor it is kept.
		/// </summary>
		public override void AssignReference()
		{
			base.AssignReference();
			
			m_data = ResourceManager.GetGameDataObject(ID) as CharacterStatsGameData;
			if (m_data == null)
			{
				m_data = CharacterStatsGameData.Empty;
				if (Application.isPlaying)
				{
					ID = Guid.Empty;
				}
			}
		}
		
		/// <summary>
		/// Resolves the target on first use, the same way Data does, then reads its component.
		/// After a failed lookup this is the Empty data's component.
		/// </summary>
		public CharacterStatsComponent CharacterStatsComponent
		{
			get
			{
				if (m_data != null)
				{
					return m_data.CharacterStatsComponent;
				}
				
				AssignReference();
				return m_data.CharacterStatsComponent;
			}
		}

		/// <summary>
		/// These members mirror CharacterStatsGameData, so a reference can be read like the data
		/// itself. Each read goes through CharacterStatsComponent and so resolves the target if
		/// needed.
		/// </summary>
		public int DisplayName
		{
			get { return CharacterStatsComponent.DisplayName; }
		}

		public string GetDisplayName()
		{
			return CharacterStatsComponent.GetDisplayName();
		}

		public string GetDisplayName(Gender gender)
		{
			return CharacterStatsComponent.GetDisplayName(gender);
		}

		public Gender Gender { get { return CharacterStatsComponent.Gender; } }
		public RaceGameData Race { get { return CharacterStatsComponent.Race; } }
		public Guid RaceID { get { return CharacterStatsComponent.RaceID; } }
		public SubraceGameData Subrace { get { return CharacterStatsComponent.Subrace; } }
		public Guid SubraceID { get { return CharacterStatsComponent.SubraceID; } }
		public CultureGameData Culture { get { return CharacterStatsComponent.Culture; } }
		public Guid CultureID { get { return CharacterStatsComponent.CultureID; } }
		public CharacterProgressionTableGameData CharacterProgressionTable { get { return CharacterStatsComponent.CharacterProgressionTable; } }
		public Guid CharacterProgressionTableID { get { return CharacterStatsComponent.CharacterProgressionTableID; } }
		public int BaseClassLevel { get { return CharacterStatsComponent.BaseClassLevel; } }
		public SpeakerGameData Speaker { get { return CharacterStatsComponent.Speaker; } }
		public Guid SpeakerID { get { return CharacterStatsComponent.SpeakerID; } }
		public ArmorMaterial NakedArmorMaterial { get { return CharacterStatsComponent.NakedArmorMaterial; } }
		public CreatureTypeGameData CreatureTypeGD { get { return CharacterStatsComponent.CreatureTypeGD; } }
		public Guid CreatureTypeGDID { get { return CharacterStatsComponent.CreatureTypeGDID; } }
		public BestiaryEntryGameData BestiaryEntry { get { return CharacterStatsComponent.BestiaryEntry; } }
		public Guid BestiaryEntryID { get { return CharacterStatsComponent.BestiaryEntryID; } }
		public BackgroundGameData Background { get { return CharacterStatsComponent.Background; } }
		public Guid BackgroundID { get { return CharacterStatsComponent.BackgroundID; } }
		public List<KeywordGameData> Keywords { get { return CharacterStatsComponent.Keywords; } }
		public int BaseMight { get { return CharacterStatsComponent.BaseMight; } }
		public int BaseConstitution { get { return CharacterStatsComponent.BaseConstitution; } }
		public int BaseDexterity { get { return CharacterStatsComponent.BaseDexterity; } }
		public int BasePerception { get { return CharacterStatsComponent.BasePerception; } }
		public int BaseIntellect { get { return CharacterStatsComponent.BaseIntellect; } }
		public int BaseResolve { get { return CharacterStatsComponent.BaseResolve; } }
		public SkillValue[] SkillsList { get { return CharacterStatsComponent.SkillsList; } }
		public bool ImmuneToEngagement { get { return CharacterStatsComponent.ImmuneToEngagement; } }
		public bool ImmuneToAttacks { get { return CharacterStatsComponent.ImmuneToAttacks; } }
		public PerceptionAdjustment PerceptionType { get { return CharacterStatsComponent.PerceptionType; } }
		public StealthDetectionGameData StealthDetection { get { return CharacterStatsComponent.StealthDetection; } }
		public Guid StealthDetectionID { get { return CharacterStatsComponent.StealthDetectionID; } }
		public ChangeStrengthGameData StealingAdjustment { get { return CharacterStatsComponent.StealingAdjustment; } }
		public Guid StealingAdjustmentID { get { return CharacterStatsComponent.StealingAdjustmentID; } }
		public int StartingMaxEngageableEnemyCount { get { return CharacterStatsComponent.StartingMaxEngageableEnemyCount; } }
		public float StartingAttackSpeedMultiplier { get { return CharacterStatsComponent.StartingAttackSpeedMultiplier; } }
		public float StartingRateOfFireMultiplier { get { return CharacterStatsComponent.StartingRateOfFireMultiplier; } }
		public float StartingReloadTimeMultiplier { get { return CharacterStatsComponent.StartingReloadTimeMultiplier; } }
		public PersonalityGameData Personality { get { return CharacterStatsComponent.Personality; } }
		public Guid PersonalityID { get { return CharacterStatsComponent.PersonalityID; } }
		public AnimationAudioEventListGameData AnimationAudioEventList { get { return CharacterStatsComponent.AnimationAudioEventList; } }
		public Guid AnimationAudioEventListID { get { return CharacterStatsComponent.AnimationAudioEventListID; } }
		public int MinLevelAdjustment { get { return CharacterStatsComponent.MinLevelAdjustment; } }
		public int MaxLevelAdjustment { get { return CharacterStatsComponent.MaxLevelAdjustment; } }
		public bool IsNamedCharacter { get { return CharacterStatsComponent.IsNamedCharacter; } }
	}
}
