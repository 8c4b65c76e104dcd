namespace Game.GameData
{
	/// <summary>
	/// When a state of a behavior runs: always, or only after the behavior's action hit or missed,
	/// as a grapple goes on to hold its target or to recover from the miss.
	/// </summary>
	public enum AIStateCondition
	{
		Always,
		OnHit,
		OnMiss
	}
}
