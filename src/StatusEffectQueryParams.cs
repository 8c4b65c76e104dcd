/*
 * Describes the context a status effect is checked against, such as damage type, keyword, race,
 * class, weapon and attack, and tests effects against it. For each effect, StatusEffectManager
 * supplies flags naming the parameters its effect type uses, and only those parameters are
 * compared. Fields the effect type ignores have no influence. Match on an instance collects every
 * failing parameter into a flag set, where zero means a full match. Match on game data stops at
 * the first failure and returns a bool.
 */
using System;

using Game;
using Game.GameData;

public struct StatusEffectQueryParams
{
	public DamageType DamageType;
	public KeywordGameData Keyword;
	public IKeywordSource KeywordSource;
	public RaceGameData Race;
	public CharacterClassGameData Class;
	public StatusEffectType StatusEffectType;
	public EquippableGameData Equippable;
	public AfflictionTypeGameData AfflictionType;
	public StatusEffectGameData StatusEffect;
	public WeaponType WeaponType;
	public HitType HitType;
	public SkillGameData Skill;
	/// <summary>
	/// ExtraValue is compared only when this is set and the effect type uses an extra value;
	/// otherwise it is ignored.
	/// </summary>
	public bool CompareExtraValue;
	public float ExtraValue;
	public Operator ExtraValueOperator;
	public AttackBase FilterAttack;
	public AttackBaseGameData FilterAttackData;

	/// <summary>
	/// Optional predicates applied after the parameter checks; a null predicate accepts everything.
	/// </summary>
	public Predicate<StatusEffectInstance> Filter;
	public Predicate<StatusEffectGameData> DataFilter;

	/// <summary>
	/// Returns the set of mismatching parameter flags so callers can see which parameters failed.
	/// An effect whose used parameters all match and which passes both predicates returns 0.
	/// </summary>
	public StatusEffectDataType Match(StatusEffectInstance instance)
	{
		StatusEffectDataType mismatchFlags = 0;
		StatusEffectDataType parameterTypes = StatusEffectManager.GetStatusEffectTypeParameterFlags(instance.GameData.StatusEffectType);
		if ((parameterTypes & StatusEffectDataType.UsesDamageTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectDamageType(instance, DamageType))
		{
			mismatchFlags |= StatusEffectDataType.UsesDamageTypeValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesKeywordValue) != 0 && !StatusEffectUtility.IsStatusEffectKeywordValue(instance, Keyword))
		{
			// A keyword mismatch is forgiven when KeywordSource has the effect's own keyword, so a
			// query can match through either the single Keyword or a whole keyword source.
			if (KeywordSource == null || !KeywordSource.HasKeyword(instance.GameData.KeywordValue))
			{
				mismatchFlags |= StatusEffectDataType.UsesKeywordValue;
			}
		}
		if ((parameterTypes & StatusEffectDataType.UsesRaceTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectRace(instance, Race))
		{
			mismatchFlags |= StatusEffectDataType.UsesRaceTypeValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesStatusEffectTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectStatusEffectTypeValue(instance, StatusEffectType))
		{
			mismatchFlags |= StatusEffectDataType.UsesStatusEffectTypeValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesEquippableReferenceValue) != 0 && !StatusEffectUtility.IsStatusEffectEquippableReferenceValue(instance, Equippable))
		{
			mismatchFlags |= StatusEffectDataType.UsesEquippableReferenceValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesAfflictionReferenceValue) != 0 && !StatusEffectUtility.IsStatusEffectAfflictionTypeReferenceValue(instance, AfflictionType))
		{
			mismatchFlags |= StatusEffectDataType.UsesAfflictionReferenceValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesStatusEffectsValue) != 0 && !StatusEffectUtility.StatusEffectHasStatusEffectValue(instance, StatusEffect))
		{
			mismatchFlags |= StatusEffectDataType.UsesStatusEffectsValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesClassValue) != 0 && !StatusEffectUtility.IsStatusEffectCharacterClass(instance, Class))
		{
			mismatchFlags |= StatusEffectDataType.UsesClassValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesWeaponTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectWeaponType(instance, WeaponType))
		{
			mismatchFlags |= StatusEffectDataType.UsesWeaponTypeValue;
		}
		// Unlike the other checks, the extra-value comparison also needs CompareExtraValue, so a
		// default-initialised query never fails on it.
		if ((parameterTypes & StatusEffectDataType.UsesExtraValue) != 0 && CompareExtraValue && !StatusEffectUtility.CompareExtraValue(instance, ExtraValue, ExtraValueOperator))
		{
			mismatchFlags |= StatusEffectDataType.UsesExtraValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesAttackFilter) != 0 && !StatusEffectUtility.DoesStatusEffectAttackFilterMatch(instance, FilterAttack, FilterAttackData))
		{
			mismatchFlags |= StatusEffectDataType.UsesAttackFilter;
		}
		if ((parameterTypes & StatusEffectDataType.UsesSkillValue) != 0 && !StatusEffectUtility.IsStatusEffectSkill(instance, Skill))
		{
			mismatchFlags |= StatusEffectDataType.UsesSkillValue;
		}
		if ((parameterTypes & StatusEffectDataType.UsesHitTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectAttackHitType(instance, HitType))
		{
			mismatchFlags |= StatusEffectDataType.UsesHitTypeValue;
		}
		if (Filter != null && !Filter(instance))
		{
			// A failed predicate sets the sign bit via int.MinValue, which makes the result
			// nonzero even when every parameter matched.
			mismatchFlags |= (StatusEffectDataType)int.MinValue;
		}
		if (DataFilter != null && !DataFilter(instance.GameData))
		{
			mismatchFlags |= (StatusEffectDataType)int.MinValue;
		}

		return mismatchFlags;
	}

	/// <summary>
	/// Game-data counterpart that returns false at the first failing parameter and needs the origin
	/// only for the attack filter. It skips the extra-value comparison and the instance Filter,
	/// since there is no instance to test.
	/// </summary>
	public bool Match(StatusEffectGameData effectData, IStatusEffectOrigin origin)
	{
		StatusEffectDataType parameterTypes = StatusEffectManager.GetStatusEffectTypeParameterFlags(effectData.StatusEffectType);
		if ((parameterTypes & StatusEffectDataType.UsesDamageTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectDamageType(effectData, DamageType))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesKeywordValue) != 0 && !StatusEffectUtility.IsStatusEffectKeywordValue(effectData, Keyword))
		{
			// Same keyword fallback as the instance overload: the effect's keyword counts if
			// KeywordSource holds it.
			if (KeywordSource == null || !KeywordSource.HasKeyword(effectData.KeywordValue))
			{
				return false;
			}
		}
		if ((parameterTypes & StatusEffectDataType.UsesRaceTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectRace(effectData, Race))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesStatusEffectTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectStatusEffectTypeValue(effectData, StatusEffectType))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesEquippableReferenceValue) != 0 && !StatusEffectUtility.IsStatusEffectEquippableReferenceValue(effectData, Equippable))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesAfflictionReferenceValue) != 0 && !StatusEffectUtility.IsStatusEffectAfflictionTypeReferenceValue(effectData, AfflictionType))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesStatusEffectsValue) != 0 && !StatusEffectUtility.StatusEffectHasStatusEffectValue(effectData, StatusEffect))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesClassValue) != 0 && !StatusEffectUtility.IsStatusEffectCharacterClass(effectData, Class))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesWeaponTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectWeaponType(effectData, WeaponType))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesHitTypeValue) != 0 && !StatusEffectUtility.IsStatusEffectAttackHitType(effectData, HitType))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesSkillValue) != 0 && !StatusEffectUtility.IsStatusEffectSkill(effectData, Skill))
		{
			return false;
		}
		if ((parameterTypes & StatusEffectDataType.UsesAttackFilter) != 0 && !StatusEffectUtility.DoesStatusEffectAttackFilterMatch(effectData, origin, FilterAttack, FilterAttackData))
		{
			return false;
		}
		// Only DataFilter applies here because Filter takes a StatusEffectInstance.
		if (DataFilter != null && !DataFilter(effectData))
		{
			return false;
		}

		return true;
	}
}
