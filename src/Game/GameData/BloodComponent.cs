/*
 * Holds the names of three blood effects, one each for slash, pierce and crush, all empty strings
 * by default; Empty creates one shared instance on first read and then reuses it.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BloodComponent : GameDataComponent
	{
		public static BloodComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BloodComponent();
				}
				return s_empty;
			}
		}

		public string SlashEffect { get; private set; } = string.Empty;
		public string PierceEffect { get; private set; } = string.Empty;
		public string CrushEffect { get; private set; } = string.Empty;

		private static BloodComponent s_empty = null;
	}
}
