/*
 * Holds a noise level's radius. It defaults to 0, which is also what the shared Empty instance
 * reports.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class NoiseLevelComponent : GameDataComponent
	{
		public static NoiseLevelComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NoiseLevelComponent();
				}
				return s_empty;
			}
		}

		public float Radius { get; private set; }

		private static NoiseLevelComponent s_empty = null;
	}
}
