namespace Game.GameData
{
	/// <summary>
	/// Which attack an effect launches: its own attack value, or the owner's primary, secondary or
	/// full weapon attack.
	/// </summary>
	public enum OverrideAttackValue
	{
		NoOverride,
		FireAttack,
		Primary,
		Secondary,
		FullAttack,
	}
}
