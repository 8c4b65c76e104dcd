/*
 * Holds two DefenseType values, an original and a replacement, both None by default; Empty creates
 * one shared instance on first read and returns it on every later read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackLowestDefenseAbilityComponent : GameDataComponent
	{
		public static AttackLowestDefenseAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackLowestDefenseAbilityComponent();
				}
				return s_empty;
			}
		}

		public DefenseType OriginalDefenseType { get; private set; } = DefenseType.None;
		public DefenseType ChangeToDefenseType { get; private set; } = DefenseType.None;


		private static AttackLowestDefenseAbilityComponent s_empty = null;
	}
}
