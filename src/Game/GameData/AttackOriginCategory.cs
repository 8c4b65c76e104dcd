namespace Game.GameData
{
	/// <summary>
	/// Where an attack must come from to pass an attack filter.
	/// </summary>
	public enum AttackOriginCategory
	{
		Any,
		Weapon,
		TwoHandedWeapon,
		ProficientWeapon,
		NonproficientWeapon,
		Spell,
		ParentEquippable,
	}
}
