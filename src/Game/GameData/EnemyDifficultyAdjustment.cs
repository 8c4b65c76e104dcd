using System;

namespace Game.GameData
{
	/// <summary>
	/// What one difficulty setting adds to or multiplies on enemies' stats; the defaults change
	/// nothing.
	/// </summary>
	[Serializable]
	public class EnemyDifficultyAdjustment
	{
		public int AccuracyBonus { get; private set; }
		public int DefenseBonus { get; private set; }
		public int ArmorBonus { get; private set; }
		public int PenetrationBonus { get; private set; }
		public int DisengagementAccuracyBonus { get; private set; }
		public float LevelMultiplier { get; private set; } = 1f;
		public float RecoveryTimeMultiplier { get; private set; } = 1f;
		public float HealthMultiplier { get; private set; } = 1f;
	}
}
