/*
 * Holds a ranged attack's projectile prefab name, empty by default, and three flags, all false by
 * default: multi-hit, ignoring magic defense, and launching an attack on collision.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackRangedComponent : GameDataComponent
	{
		public static AttackRangedComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackRangedComponent();
				}
				return s_empty;
			}
		}

		public string ProjectilePrefab { get; private set; } = string.Empty;
		public bool IsMultiHit { get; private set; }
		public bool IgnoreMagicDefense { get; private set; }
		public bool LaunchAttackOnCollision { get; private set; }


		private static AttackRangedComponent s_empty = null;
	}
}
