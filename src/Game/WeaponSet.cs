using System;

namespace Game
{
	/// <summary>
	/// The weapons of one weapon set: the main hand and the off hand.
	/// </summary>
	[Serializable]
	public class WeaponSet
	{
		public Equippable PrimaryWeapon;
		public Equippable SecondaryWeapon;
	}
}
