using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CombatSettingsComponent : GameDataComponent
	{
		public static CombatSettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CombatSettingsComponent();
				}
				return s_empty;
			}
		}

		public int EmpowerLevelBonus { get; private set; } = 5;
		public float CritPenetrationMult { get; private set; } = 1.5f;
		public float NoPenetrationNotification { get; private set; } = 0.5f;
		public float[] PenetrationRatios { get; private set; } = new float[] { 0f, 0.5f, 1f, 2f };
		public float[] PenetrationRatioMultipliers { get; private set; } = new float[] { 0.25f, 0.5f, 1f, 1.3f };
		public LevelDifficultyIcons[] DifficultyIcons { get; private set; } = new LevelDifficultyIcons[0];

		/// <summary>
		/// The step of the penetration table the ratio of penetration to armor reaches: the last
		/// ratio not above it. Penetration against no armor reaches the top step.
		/// </summary>
		public int GetPenetrationIndex(float penetration, float armor)
		{
			float ratio = armor > 0f ? penetration / armor : float.PositiveInfinity;
			int index = 0;
			for (int i = 0; i < PenetrationRatios.Length; i++)
			{
				if (ratio >= PenetrationRatios[i])
				{
					index = i;
				}
			}
			return index;
		}

		/// <summary>
		/// The damage multiplier of the step GetPenetrationIndex gives; 1 when the table is empty.
		/// </summary>
		public float GetPenetrationMultiplier(float penetration, float armor)
		{
			if (PenetrationRatioMultipliers.Length == 0)
			{
				return 1f;
			}
			int index = Mathf.Min(GetPenetrationIndex(penetration, armor), PenetrationRatioMultipliers.Length - 1);
			return PenetrationRatioMultipliers[index];
		}

		/// <summary>
		/// The icons for a character this many levels above the player: the entry with the highest
		/// MinLevelDifference reached, or null when none is.
		/// </summary>
		public LevelDifficultyIcons GetDifficultyIcons(int playerLevel, int characterLevel)
		{
			int difference = characterLevel - playerLevel;
			LevelDifficultyIcons result = null;
			for (int i = 0; i < DifficultyIcons.Length; i++)
			{
				LevelDifficultyIcons icons = DifficultyIcons[i];
				if (difference >= icons.MinLevelDifference && (result == null || icons.MinLevelDifference > result.MinLevelDifference))
				{
					result = icons;
				}
			}
			return result;
		}

		private static CombatSettingsComponent s_empty = null;
	}
}
