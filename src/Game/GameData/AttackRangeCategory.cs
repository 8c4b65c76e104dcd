namespace Game.GameData
{
	/// <summary>
	/// Whether an attack filter wants melee or ranged attacks.
	/// </summary>
	public enum AttackRangeCategory
	{
		None,
		Melee,
		Ranged,
	}
}
