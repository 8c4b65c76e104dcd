namespace Game.GameData
{
	/// <summary>
	/// The moments a character may speak a line from its sound set.
	/// </summary>
	public enum ChatterEventType
	{
		None,
		AbilityCast,
		AbilityCastInterrupted,
		AllyDeathGeneric,
		AttackGrunt,
		Battlecry,
		Cower,
		CriticalHit,
		CriticalMiss,
		DamagedGrunt,
		Death,
		DetectableFound,
		Flee,
		HitByFriendlyFire,
		KnockedOut,
		LowHealth,
		Rest,
		SpellCast,
		TargetImmune,
	}
}
