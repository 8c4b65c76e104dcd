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
		Dead
	}
}
