/*
 * Holds a single kill count for a bloodlust ability, zero by default; Empty creates one shared
 * instance on first read and returns it afterwards.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BloodlustAbilityComponent : GameDataComponent
	{
		public static BloodlustAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BloodlustAbilityComponent();
				}
				return s_empty;
			}
		}

		public int NumberOfKills { get; private set; }


		private static BloodlustAbilityComponent s_empty = null;
	}
}
