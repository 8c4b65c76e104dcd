namespace Game
{
	/// <summary>
	/// What an ability mod (an upgrade of an ability) changes.
	/// </summary>
	public enum AbilityModType
	{
		AttackAccuracyBonus,
		AttackSpeedMultiplier,
		AttackDamageMultiplier,
		AttackPenetrationBonus,
		BounceCountBonus,
	}
}
