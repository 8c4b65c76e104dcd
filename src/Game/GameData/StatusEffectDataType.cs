using System;

namespace Game.GameData
{
	/// <summary>
	/// Which parameters a status effect type reads; StatusEffectQueryParams.Match also returns these
	/// flags for the criteria that did not match.
	/// </summary>
	[Flags]
	public enum StatusEffectDataType
	{
		None = 0,
		UsesValue = 1 << 0,
		UsesExtraValue = 1 << 1,
		UsesDamageTypeValue = 1 << 2,
		UsesKeywordValue = 1 << 3,
		UsesRaceTypeValue = 1 << 4,
		UsesStatusEffectTypeValue = 1 << 5,
		UsesEquippableReferenceValue = 1 << 6,
		UsesAfflictionReferenceValue = 1 << 7,
		UsesStatusEffectsValue = 1 << 8,
		UsesClassValue = 1 << 9,
		UsesWeaponTypeValue = 1 << 10,
		UsesAttackFilter = 1 << 11,
		UsesSkillValue = 1 << 12,
		UsesHitTypeValue = 1 << 13,
	}
}
