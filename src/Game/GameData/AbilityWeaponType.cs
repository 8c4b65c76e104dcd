namespace Game.GameData
{
	/// <summary>
	/// Which weapon attack a weapon attack ability makes.
	/// </summary>
	public enum AbilityWeaponType
	{
		Primary,
		Secondary,
		FullAttack,
	}
}
