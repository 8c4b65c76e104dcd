/*
 * Base stats data that binds a BaseStatsComponent in AssignComponentLinks and forwards each stat
 * and the defense lookup to it. The forwarding members throw until linking has run. After that, a
 * missing component reads as all-zero stats from the shared empty one.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Base health, accuracy and defenses of a class or creature type.
	/// </summary>
	public class BaseStatsGameData : GameDataObject
	{
		public const string DataTypeID = "d8b3f6e5-a981-5bd1-8899-cbb1d142a194";

		public BaseStatsGameData() {}

		public static BaseStatsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BaseStatsGameData();
					// InitEmptyGameDataObject runs once, right after construction, so later reads
					// of Empty skip it.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BaseStatsComponent BaseStatsComponent { get; private set; }

		public float MaxHealth { get { return BaseStatsComponent.MaxHealth; } }
		public float HealthPerLevel { get { return BaseStatsComponent.HealthPerLevel; } }
		public int MeleeAccuracyBonus { get { return BaseStatsComponent.MeleeAccuracyBonus; } }
		public int RangedAccuracyBonus { get { return BaseStatsComponent.RangedAccuracyBonus; } }
		public int DeflectionBase { get { return BaseStatsComponent.DeflectionBase; } }
		public int FortitudeBase { get { return BaseStatsComponent.FortitudeBase; } }
		public int ReflexBase { get { return BaseStatsComponent.ReflexBase; } }
		public int WillBase { get { return BaseStatsComponent.WillBase; } }
		/// <summary>
		/// Keeps the component's rule that unlisted defense types, including None, give 0.
		/// </summary>
		public int GetBaseDefense(DefenseType defenseType) { return BaseStatsComponent.GetBaseDefense(defenseType); }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			BaseStatsComponent = GetComponent(typeof(BaseStatsComponent)) as BaseStatsComponent;
			if (BaseStatsComponent == null) BaseStatsComponent = Game.GameData.BaseStatsComponent.Empty;
		}

		private static BaseStatsGameData s_empty = null;
	}
}
