using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One weapon set of an equipment set record: the items in the primary and secondary hands.
	/// </summary>
	public class WeaponSetData
	{
		public EquippableGameData PrimaryWeapon
		{
			get { return m_primaryWeapon ?? EquippableGameData.Empty; }
			private set { m_primaryWeapon = value; }
		}

		public EquippableGameData SecondaryWeapon
		{
			get { return m_secondaryWeapon ?? EquippableGameData.Empty; }
			private set { m_secondaryWeapon = value; }
		}

		private EquippableGameData m_primaryWeapon;
		private EquippableGameData m_secondaryWeapon;
	}
}
