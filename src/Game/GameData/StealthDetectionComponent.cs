/*
 * Holds a character's hearing radius, vision distance and vision angle for
 * StealthDetectionGameData; the shared empty instance leaves all three at zero.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class StealthDetectionComponent : GameDataComponent
	{
		public static StealthDetectionComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StealthDetectionComponent();
				}
				return s_empty;
			}
		}

		public float HearingRadius { get; private set; }
		public float VisionDistance { get; private set; }
		public float VisionAngle { get; private set; }

		private static StealthDetectionComponent s_empty = null;
	}
}
