using Game.GameData;

namespace Game
{
	/// <summary>
	/// One effect line of a stat block, with what the inspect window needs to describe how it
	/// lands: the attack it comes from, or the defenses and accuracy of the weapon attack.
	/// </summary>
	public class StringEffect
	{
		public string Effect;
		public AttackBaseGameData Attack;
		public bool Hostile;
		public bool Negative;
		public DefenseType DefendedBy = DefenseType.None;
		public DefenseType AfflictionsDefendedBy = DefenseType.None;
		public float BonusAccuracy;
		public bool IsPrimaryAttackWeaponAttack;

		public StringEffect(string effect)
		{
			Effect = effect;
		}

		public StringEffect(string effect, AttackBaseGameData attack, bool hostile, bool negative = false)
		{
			Effect = effect;
			Attack = attack;
			Hostile = hostile;
			Negative = negative;
			if (attack != null)
			{
				DefendedBy = attack.DefendedBy;
				AfflictionsDefendedBy = attack.AfflictionsDefendedBy;
			}
		}

		public StringEffect(string effect, DefenseType defendedBy, DefenseType afflictionsDefendedBy, float bonusAccuracy, bool hostile, bool negative)
		{
			Effect = effect;
			DefendedBy = defendedBy;
			AfflictionsDefendedBy = afflictionsDefendedBy;
			BonusAccuracy = bonusAccuracy;
			Hostile = hostile;
			Negative = negative;
		}
	}
}
