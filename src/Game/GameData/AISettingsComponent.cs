/*
 * Holds AI tuning. RetreatMinimumDistanceSq is named as a squared value, and its default of 4
 * matches a plain distance of 2. Empty reports that default.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AISettingsComponent : GameDataComponent
	{
		public static AISettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AISettingsComponent();
				}
				return s_empty;
			}
		}

		public float RetreatMinimumDistanceSq { get; private set; } = 4f;


		private static AISettingsComponent s_empty = null;
	}
}
