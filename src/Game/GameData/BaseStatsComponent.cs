/*
 * Holds base health, health per level, melee and ranged accuracy bonuses, and four base defenses,
 * all zero by default. GetBaseDefense picks one defense by its type.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BaseStatsComponent : GameDataComponent
	{
		public static BaseStatsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BaseStatsComponent();
				}
				return s_empty;
			}
		}

		public float MaxHealth { get; private set; }
		public float HealthPerLevel { get; private set; }
		public int MeleeAccuracyBonus { get; private set; }
		public int RangedAccuracyBonus { get; private set; }
		public int DeflectionBase { get; private set; }
		public int FortitudeBase { get; private set; }
		public int ReflexBase { get; private set; }
		public int WillBase { get; private set; }

		public int GetBaseDefense(DefenseType defenseType)
		{
			switch (defenseType)
			{
				case DefenseType.Deflect:
					return DeflectionBase;
				case DefenseType.Fortitude:
					return FortitudeBase;
				case DefenseType.Reflex:
					return ReflexBase;
				case DefenseType.Will:
					return WillBase;
				// None and any other unlisted defense type get 0 instead of an error; for example,
				// DefenseType.Reflex returns ReflexBase, while DefenseType.None returns 0.
				default:
					return 0;
			}
		}

		private static BaseStatsComponent s_empty = null;
	}
}
