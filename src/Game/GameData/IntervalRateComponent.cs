/*
 * Holds the interval and the moving-only flag of an interval rate record. A component with no data
 * has an interval of 0 and the flag set to false.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class IntervalRateComponent : GameDataComponent
	{
		public static IntervalRateComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new IntervalRateComponent();
				}
				return s_empty;
			}
		}

		public float Interval { get; private set; }
		public bool OnlyWhileMoving { get; private set; }


		private static IntervalRateComponent s_empty = null;
	}
}
