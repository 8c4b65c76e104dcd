namespace Game
{
	/// <summary>
	/// IDs of the GUI string table used in damage breakdowns.
	/// </summary>
	public enum DamageRangeString
	{
		BaseDamage = 9111,
	}
}
