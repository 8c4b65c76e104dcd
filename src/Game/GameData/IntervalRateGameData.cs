/*
 * Wraps an interval rate record around its IntervalRateComponent, and Interval and OnlyWhileMoving
 * forward to that component. AssignComponentLinks binds the component, or the shared empty one
 * (interval 0) when the record has none.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// How often a ticking status effect applies.
	/// </summary>
	public class IntervalRateGameData : GameDataObject
	{
		public const string DataTypeID = "3f4e49a7-7c38-48c4-b464-6857f4577e6b";
		public const string BundleName = "statuseffects";

		public IntervalRateGameData() {}

		public static IntervalRateGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new IntervalRateGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public IntervalRateComponent IntervalRateComponent { get; private set; }

		public float Interval { get { return IntervalRateComponent.Interval; } }
		public bool OnlyWhileMoving { get { return IntervalRateComponent.OnlyWhileMoving; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			IntervalRateComponent = GetComponent(typeof(IntervalRateComponent)) as IntervalRateComponent;
			// The fallback keeps Interval and OnlyWhileMoving from dereferencing null; before this
			// method runs, the component is still null.
			if (IntervalRateComponent == null) IntervalRateComponent = Game.GameData.IntervalRateComponent.Empty;
		}

		private static IntervalRateGameData s_empty = null;
	}
}
