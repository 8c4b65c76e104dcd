namespace Game.GameData
{
	/// <summary>
	/// What an AI behavior does; each type has its own list of states.
	/// </summary>
	public enum AIBehaviorType
	{
		None,
		Idle,
		Move,
		Investigate,
		Patrol,
		Jump,
		Grabbed,
		PreparingToAct,
		Attack,
		Cast,
		Flee,
		HitReact,
		Unconscious,
		Dead,
		Retreat,
		FullAttack,
		Grapple,
		ConsumeItem,
		UseObject,
		UseWaypoint,
		WaitForClearPath,
		Launched,
		Falling,
		KnockedDown,
		GroundImpact,
		Paralyzed,
		FleeToGuard,
		Cower,
		FollowSchedule,
		Follow,
		PetFollow,
		PetIdle,
		PetFidget,
		PetInvestigate,
		Dialogue,
		EmergeLurk,
		Emerge,
		Inactive,
		Wait,
		WaitDuration
	}
}
