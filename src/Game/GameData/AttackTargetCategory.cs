namespace Game.GameData
{
	/// <summary>
	/// Whether an attack filter wants single-target or area attacks.
	/// </summary>
	public enum AttackTargetCategory
	{
		Any,
		SingleTarget,
		AOE,
	}
}
