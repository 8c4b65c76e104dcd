namespace Game.GameData
{
	/// <summary>
	/// How readily a party member starts fighting on its own: never, only when attacked, or at any
	/// enemy in sight.
	/// </summary>
	public enum AutoAttackType
	{
		Passive,
		Defensive,
		Aggressive
	}
}
