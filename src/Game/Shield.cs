using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// An equippable item worn in the off hand that adds to its wearer's defenses.
	/// </summary>
	[Serializable]
	public class Shield : Equippable
	{
		/// <summary>
		/// The shield's effect on its bearer's accuracy.
		/// </summary>
		public int GetAccuracyBonus()
		{
			ShieldComponent shield = GetShieldComponent();
			return shield != null ? shield.AccuracyBonus : 0;
		}

		/// <summary>
		/// The shield's bonus to the defense; only deflection and reflex have one.
		/// </summary>
		public int GetDefenseBonus(DefenseType defense)
		{
			ShieldComponent shield = GetShieldComponent();
			if (shield == null)
			{
				return 0;
			}
			switch (defense)
			{
				case DefenseType.Deflect:
					return shield.DeflectBonus;
				case DefenseType.Reflex:
					return shield.ReflexBonus;
				default:
					return 0;
			}
		}
	}
}
