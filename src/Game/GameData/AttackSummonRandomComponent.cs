/*
 * Holds the cap on summons for a random summoning attack, 1 by default; Empty creates one shared
 * instance on first read and returns it on every later read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackSummonRandomComponent : GameDataComponent
	{
		public static AttackSummonRandomComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackSummonRandomComponent();
				}
				return s_empty;
			}
		}

		public int MaxSummons { get; private set; } = 1;


		private static AttackSummonRandomComponent s_empty = null;
	}
}
