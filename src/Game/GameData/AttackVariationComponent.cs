/*
 * Holds an attack variation's index, pre-hit duration and looping flag, which default to zero,
 * zero and false; Empty creates a single shared instance on first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackVariationComponent : GameDataComponent
	{
		public static AttackVariationComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackVariationComponent();
				}
				return s_empty;
			}
		}

		public int Index { get; private set; }
		public float PreHitDuration { get; private set; }
		public bool SupportsLooping { get; private set; }


		private static AttackVariationComponent s_empty = null;
	}
}
