/*
 * Gives game code one shared record that points to the classes, afflictions, keywords, skills,
 * unarmed attacks and default effects it looks up by role. Instance finds the first loaded
 * GlobalReferencesGameData through ResourceManager and caches it until ResourceManager.LoadVersion
 * changes; when none is found, it returns the shared Empty object. Once the record is loaded,
 * AssignComponentLinks binds its GlobalReferencesComponent, and every property forwards to that
 * component. The properties must therefore not be read before AssignComponentLinks has run.
 * GetDefaultEffect reads the hit effect through Instance.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The records the game code needs by role: key classes, afflictions, keywords, unarmed attacks
	/// and default effects.
	/// </summary>
	public class GlobalReferencesGameData : GameDataObject
	{
		public const string DataTypeID = "66146dd7-ff84-4cfc-ae44-c1304c73be4c";
		public const string BundleName = "global";

		public GlobalReferencesGameData() {}

		/// <summary>
		/// Created on first access and then reused, so every caller gets the same object;
		/// InitEmptyGameDataObject runs only once, when it is created.
		/// </summary>
		public static GlobalReferencesGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlobalReferencesGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// The first loaded GlobalReferencesGameData; Empty when none is loaded.
		/// </summary>
		public static GlobalReferencesGameData Instance
		{
			get
			{
				// Looks the record up again when the last lookup found nothing or
				// ResourceManager.LoadVersion has moved on. For example, a record cached at
				// version 3 is fetched anew once a reload makes the version 4;
				// s_instanceLoadVersion starts at -1, so a first read at any other version also
				// fetches.
				if (s_instance == null || s_instanceLoadVersion != ResourceManager.LoadVersion)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<GlobalReferencesGameData>();
					s_instanceLoadVersion = ResourceManager.LoadVersion;
				}
				// While no record is loaded, s_instance stays null, so every read repeats the
				// lookup and returns Empty.
				return s_instance ?? Empty;
			}
		}

		/// <summary>
		/// Null until AssignComponentLinks runs and never null afterwards, which lets the
		/// forwarding properties below dereference it without checks.
		/// </summary>
		public GlobalReferencesComponent GlobalReferencesComponent { get; private set; }

		/// <summary>
		/// Each pair below forwards to the component (the record and its ID) and reads it at call
		/// time rather than keeping its own copy.
		/// </summary>
		public CharacterClassGameData PriestClass { get { return GlobalReferencesComponent.PriestClass; } }
		public Guid PriestClassID { get { return GlobalReferencesComponent.PriestClassID; } }
		public CharacterClassGameData PaladinClass { get { return GlobalReferencesComponent.PaladinClass; } }
		public Guid PaladinClassID { get { return GlobalReferencesComponent.PaladinClassID; } }
		public CharacterSubClassGameData NoneSubclass { get { return GlobalReferencesComponent.NoneSubclass; } }
		public Guid NoneSubclassID { get { return GlobalReferencesComponent.NoneSubclassID; } }
		public AfflictionGameData FlankedAffliction { get { return GlobalReferencesComponent.FlankedAffliction; } }
		public Guid FlankedAfflictionID { get { return GlobalReferencesComponent.FlankedAfflictionID; } }
		public AfflictionGameData FatigueAffliction { get { return GlobalReferencesComponent.FatigueAffliction; } }
		public Guid FatigueAfflictionID { get { return GlobalReferencesComponent.FatigueAfflictionID; } }
		public AfflictionGameData MaimedAffliction { get { return GlobalReferencesComponent.MaimedAffliction; } }
		public Guid MaimedAfflictionID { get { return GlobalReferencesComponent.MaimedAfflictionID; } }
		public AfflictionGameData BondedGriefAffliction { get { return GlobalReferencesComponent.BondedGriefAffliction; } }
		public Guid BondedGriefAfflictionID { get { return GlobalReferencesComponent.BondedGriefAfflictionID; } }
		public StatusEffectGameData SummonDurationEffect { get { return GlobalReferencesComponent.SummonDurationEffect; } }
		public Guid SummonDurationEffectID { get { return GlobalReferencesComponent.SummonDurationEffectID; } }
		public KeywordGameData InvisibleKeyword { get { return GlobalReferencesComponent.InvisibleKeyword; } }
		public Guid InvisibleKeywordID { get { return GlobalReferencesComponent.InvisibleKeywordID; } }
		public KeywordGameData ImmunityKeyword { get { return GlobalReferencesComponent.ImmunityKeyword; } }
		public Guid ImmunityKeywordID { get { return GlobalReferencesComponent.ImmunityKeywordID; } }
		public KeywordGameData ResistanceKeyword { get { return GlobalReferencesComponent.ResistanceKeyword; } }
		public Guid ResistanceKeywordID { get { return GlobalReferencesComponent.ResistanceKeywordID; } }
		public KeywordGameData WeaknessKeyword { get { return GlobalReferencesComponent.WeaknessKeyword; } }
		public Guid WeaknessKeywordID { get { return GlobalReferencesComponent.WeaknessKeywordID; } }
		/// <summary>
		/// These return whatever collection the component holds; no copy is made here.
		/// </summary>
		public List<KeywordGameData> InjuryKeywords { get { return GlobalReferencesComponent.InjuryKeywords; } }
		public InjuryList[] DamageTypeInjuries { get { return GlobalReferencesComponent.DamageTypeInjuries; } }
		public BloodGameData KithBlood { get { return GlobalReferencesComponent.KithBlood; } }
		public Guid KithBloodID { get { return GlobalReferencesComponent.KithBloodID; } }
		public GibGameData KithGibs { get { return GlobalReferencesComponent.KithGibs; } }
		public Guid KithGibsID { get { return GlobalReferencesComponent.KithGibsID; } }
		public GenericAbilityGameData MonasticUnarmedAbility { get { return GlobalReferencesComponent.MonasticUnarmedAbility; } }
		public Guid MonasticUnarmedAbilityID { get { return GlobalReferencesComponent.MonasticUnarmedAbilityID; } }
		public GenericAbilityGameData SecondWindAbility { get { return GlobalReferencesComponent.SecondWindAbility; } }
		public Guid SecondWindAbilityID { get { return GlobalReferencesComponent.SecondWindAbilityID; } }
		public GenericAbilityGameData UnarmedProficiencyAbility { get { return GlobalReferencesComponent.UnarmedProficiencyAbility; } }
		public Guid UnarmedProficiencyAbilityID { get { return GlobalReferencesComponent.UnarmedProficiencyAbilityID; } }
		public AttackBaseGameData MonkUnarmedAttack { get { return GlobalReferencesComponent.MonkUnarmedAttack; } }
		public Guid MonkUnarmedAttackID { get { return GlobalReferencesComponent.MonkUnarmedAttackID; } }
		public AttackBaseGameData NormalUnarmedAttack { get { return GlobalReferencesComponent.NormalUnarmedAttack; } }
		public Guid NormalUnarmedAttackID { get { return GlobalReferencesComponent.NormalUnarmedAttackID; } }
		public string DefaultHitEffect { get { return GlobalReferencesComponent.DefaultHitEffect; } }
		public SkillGameData StealthSkill { get { return GlobalReferencesComponent.StealthSkill; } }
		public Guid StealthSkillID { get { return GlobalReferencesComponent.StealthSkillID; } }
		public SkillGameData SurvivalSkill { get { return GlobalReferencesComponent.SurvivalSkill; } }
		public Guid SurvivalSkillID { get { return GlobalReferencesComponent.SurvivalSkillID; } }
		public SkillGameData MechanicsSkill { get { return GlobalReferencesComponent.MechanicsSkill; } }
		public Guid MechanicsSkillID { get { return GlobalReferencesComponent.MechanicsSkillID; } }
		public SkillGameData SleightOfHandSkill { get { return GlobalReferencesComponent.SleightOfHandSkill; } }
		public Guid SleightOfHandSkillID { get { return GlobalReferencesComponent.SleightOfHandSkillID; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			// GetComponent looks the component up by type, and the as-cast turns a missing or
			// mismatched one into null.
			GlobalReferencesComponent = GetComponent(typeof(GlobalReferencesComponent)) as GlobalReferencesComponent;
			// Falling back to the component's shared Empty means none of the forwarding properties
			// ever meet a null component.
			if (GlobalReferencesComponent == null) GlobalReferencesComponent = Game.GameData.GlobalReferencesComponent.Empty;
		}

		/// <summary>
		/// The hit effect used when an attack and its target name none.
		/// </summary>
		public static string GetDefaultEffect(AttackBaseGameData attackData)
		{
			// Goes through Instance, so with no loaded record this yields whatever the Empty
			// record's component holds.
			return Instance.DefaultHitEffect;
		}

		private static GlobalReferencesGameData s_empty = null;
		/// <summary>
		/// Static caches behind Empty and Instance; s_instanceLoadVersion records which load
		/// s_instance came from.
		/// </summary>
		private static GlobalReferencesGameData s_instance = null;
		private static int s_instanceLoadVersion = -1;
	}
}
