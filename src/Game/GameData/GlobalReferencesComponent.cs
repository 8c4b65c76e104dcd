/*
 * Holds the global record's references to game data objects that other code needs by role. These
 * are character classes, a subclass, afflictions, a summon duration effect, keywords, injuries,
 * blood and gibs, abilities, unarmed attacks, a hit effect and skills. Each reference property
 * returns its type's Empty object when its backing field is null. Each paired ID property reads
 * through that property, so an unset reference yields the Empty object's ID rather than a null
 * dereference. The injury data is the one array here, sized by DamageType.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GlobalReferencesComponent : GameDataComponent
	{
		public static GlobalReferencesComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlobalReferencesComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// An unset class reads as CharacterClassGameData.Empty; PaladinClass below follows the
		/// same pattern.
		/// </summary>
		public CharacterClassGameData PriestClass
		{
			get { return m_priestClass ?? CharacterClassGameData.Empty; }
			private set { m_priestClass = value; }
		}
		/// <summary>
		/// Never throws on an unset class; it returns the ID of CharacterClassGameData.Empty.
		/// </summary>
		public Guid PriestClassID { get { return PriestClass.ID; } }
		public CharacterClassGameData PaladinClass
		{
			get { return m_paladinClass ?? CharacterClassGameData.Empty; }
			private set { m_paladinClass = value; }
		}
		public Guid PaladinClassID { get { return PaladinClass.ID; } }
		/// <summary>
		/// Falls back to CharacterSubClassGameData.Empty when unset.
		/// </summary>
		public CharacterSubClassGameData NoneSubclass
		{
			get { return m_noneSubclass ?? CharacterSubClassGameData.Empty; }
			private set { m_noneSubclass = value; }
		}
		public Guid NoneSubclassID { get { return NoneSubclass.ID; } }
		/// <summary>
		/// The four affliction references share one pattern: a null backing field reads as
		/// AfflictionGameData.Empty.
		/// </summary>
		public AfflictionGameData FlankedAffliction
		{
			get { return m_flankedAffliction ?? AfflictionGameData.Empty; }
			private set { m_flankedAffliction = value; }
		}
		public Guid FlankedAfflictionID { get { return FlankedAffliction.ID; } }
		public AfflictionGameData FatigueAffliction
		{
			get { return m_fatigueAffliction ?? AfflictionGameData.Empty; }
			private set { m_fatigueAffliction = value; }
		}
		public Guid FatigueAfflictionID { get { return FatigueAffliction.ID; } }
		public AfflictionGameData MaimedAffliction
		{
			get { return m_maimedAffliction ?? AfflictionGameData.Empty; }
			private set { m_maimedAffliction = value; }
		}
		public Guid MaimedAfflictionID { get { return MaimedAffliction.ID; } }
		public AfflictionGameData BondedGriefAffliction
		{
			get { return m_bondedGriefAffliction ?? AfflictionGameData.Empty; }
			private set { m_bondedGriefAffliction = value; }
		}
		public Guid BondedGriefAfflictionID { get { return BondedGriefAffliction.ID; } }
		/// <summary>
		/// Falls back to StatusEffectGameData.Empty when unset.
		/// </summary>
		public StatusEffectGameData SummonDurationEffect
		{
			get { return m_summonDurationEffect ?? StatusEffectGameData.Empty; }
			private set { m_summonDurationEffect = value; }
		}
		public Guid SummonDurationEffectID { get { return SummonDurationEffect.ID; } }
		/// <summary>
		/// The four keyword references fall back to KeywordGameData.Empty, so when unset, code
		/// comparing against them compares against Empty.
		/// </summary>
		public KeywordGameData InvisibleKeyword
		{
			get { return m_invisibleKeyword ?? KeywordGameData.Empty; }
			private set { m_invisibleKeyword = value; }
		}
		public Guid InvisibleKeywordID { get { return InvisibleKeyword.ID; } }
		public KeywordGameData ImmunityKeyword
		{
			get { return m_immunityKeyword ?? KeywordGameData.Empty; }
			private set { m_immunityKeyword = value; }
		}
		public Guid ImmunityKeywordID { get { return ImmunityKeyword.ID; } }
		public KeywordGameData ResistanceKeyword
		{
			get { return m_resistanceKeyword ?? KeywordGameData.Empty; }
			private set { m_resistanceKeyword = value; }
		}
		public Guid ResistanceKeywordID { get { return ResistanceKeyword.ID; } }
		public KeywordGameData WeaknessKeyword
		{
			get { return m_weaknessKeyword ?? KeywordGameData.Empty; }
			private set { m_weaknessKeyword = value; }
		}
		public Guid WeaknessKeywordID { get { return WeaknessKeyword.ID; } }
		/// <summary>
		/// Unlike the single references, this list has no Empty fallback; it starts empty rather
		/// than null.
		/// </summary>
		public List<KeywordGameData> InjuryKeywords { get; private set; } = new List<KeywordGameData>();
		/// <summary>
		/// Holds one InjuryList per DamageType up to and including None, built by
		/// CreateEmptyInjuryLists.
		/// </summary>
		public InjuryList[] DamageTypeInjuries { get; private set; } = CreateEmptyInjuryLists();
		/// <summary>
		/// Blood and gibs fall back to BloodGameData.Empty and GibGameData.Empty when unset.
		/// </summary>
		public BloodGameData KithBlood
		{
			get { return m_kithBlood ?? BloodGameData.Empty; }
			private set { m_kithBlood = value; }
		}
		public Guid KithBloodID { get { return KithBlood.ID; } }
		public GibGameData KithGibs
		{
			get { return m_kithGibs ?? GibGameData.Empty; }
			private set { m_kithGibs = value; }
		}
		public Guid KithGibsID { get { return KithGibs.ID; } }
		/// <summary>
		/// The three ability references fall back to GenericAbilityGameData.Empty when unset.
		/// </summary>
		public GenericAbilityGameData MonasticUnarmedAbility
		{
			get { return m_monasticUnarmedAbility ?? GenericAbilityGameData.Empty; }
			private set { m_monasticUnarmedAbility = value; }
		}
		public Guid MonasticUnarmedAbilityID { get { return MonasticUnarmedAbility.ID; } }
		public GenericAbilityGameData SecondWindAbility
		{
			get { return m_secondWindAbility ?? GenericAbilityGameData.Empty; }
			private set { m_secondWindAbility = value; }
		}
		public Guid SecondWindAbilityID { get { return SecondWindAbility.ID; } }
		public GenericAbilityGameData UnarmedProficiencyAbility
		{
			get { return m_unarmedProficiencyAbility ?? GenericAbilityGameData.Empty; }
			private set { m_unarmedProficiencyAbility = value; }
		}
		public Guid UnarmedProficiencyAbilityID { get { return UnarmedProficiencyAbility.ID; } }
		/// <summary>
		/// Both unarmed attacks fall back to AttackBaseGameData.Empty rather than null, unlike
		/// GenericAbilityComponent.Attack, which can be null.
		/// </summary>
		public AttackBaseGameData MonkUnarmedAttack
		{
			get { return m_monkUnarmedAttack ?? AttackBaseGameData.Empty; }
			private set { m_monkUnarmedAttack = value; }
		}
		public Guid MonkUnarmedAttackID { get { return MonkUnarmedAttack.ID; } }
		public AttackBaseGameData NormalUnarmedAttack
		{
			get { return m_normalUnarmedAttack ?? AttackBaseGameData.Empty; }
			private set { m_normalUnarmedAttack = value; }
		}
		public Guid NormalUnarmedAttackID { get { return NormalUnarmedAttack.ID; } }
		/// <summary>
		/// An empty string by default, not null.
		/// </summary>
		public string DefaultHitEffect { get; private set; } = string.Empty;
		/// <summary>
		/// The four skill references fall back to SkillGameData.Empty when unset.
		/// </summary>
		public SkillGameData StealthSkill
		{
			get { return m_stealthSkill ?? SkillGameData.Empty; }
			private set { m_stealthSkill = value; }
		}
		public Guid StealthSkillID { get { return StealthSkill.ID; } }
		public SkillGameData SurvivalSkill
		{
			get { return m_survivalSkill ?? SkillGameData.Empty; }
			private set { m_survivalSkill = value; }
		}
		public Guid SurvivalSkillID { get { return SurvivalSkill.ID; } }
		public SkillGameData MechanicsSkill
		{
			get { return m_mechanicsSkill ?? SkillGameData.Empty; }
			private set { m_mechanicsSkill = value; }
		}
		public Guid MechanicsSkillID { get { return MechanicsSkill.ID; } }
		public SkillGameData SleightOfHandSkill
		{
			get { return m_sleightOfHandSkill ?? SkillGameData.Empty; }
			private set { m_sleightOfHandSkill = value; }
		}
		public Guid SleightOfHandSkillID { get { return SleightOfHandSkill.ID; } }

		private static InjuryList[] CreateEmptyInjuryLists()
		{
			// Indices run from 0 through (int)DamageType.None; a DamageType value above None would
			// fall outside the array.
			InjuryList[] lists = new InjuryList[(int)DamageType.None + 1];
			for (int i = 0; i < lists.Length; i++)
			{
				// Every slot gets its own InjuryList, so no list is shared between damage types.
				lists[i] = new InjuryList();
			}
			return lists;
		}

		/// <summary>
		/// These backing fields may stay null. Only the properties above substitute Empty, so code
		/// in this class should read through them.
		/// </summary>
		private CharacterClassGameData m_priestClass;
		private CharacterClassGameData m_paladinClass;
		private CharacterSubClassGameData m_noneSubclass;
		private AfflictionGameData m_flankedAffliction;
		private AfflictionGameData m_fatigueAffliction;
		private AfflictionGameData m_maimedAffliction;
		private AfflictionGameData m_bondedGriefAffliction;
		private StatusEffectGameData m_summonDurationEffect;
		private KeywordGameData m_invisibleKeyword;
		private KeywordGameData m_immunityKeyword;
		private KeywordGameData m_resistanceKeyword;
		private KeywordGameData m_weaknessKeyword;
		private BloodGameData m_kithBlood;
		private GibGameData m_kithGibs;
		private GenericAbilityGameData m_monasticUnarmedAbility;
		private GenericAbilityGameData m_secondWindAbility;
		private GenericAbilityGameData m_unarmedProficiencyAbility;
		private AttackBaseGameData m_monkUnarmedAttack;
		private AttackBaseGameData m_normalUnarmedAttack;
		private SkillGameData m_stealthSkill;
		private SkillGameData m_survivalSkill;
		private SkillGameData m_mechanicsSkill;
		private SkillGameData m_sleightOfHandSkill;

		/// <summary>
		/// Created on first read of Empty and shared afterwards.
		/// </summary>
		private static GlobalReferencesComponent s_empty = null;
	}
}
