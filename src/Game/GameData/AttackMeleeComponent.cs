/*
 * Holds a single unarmed flag for melee attacks, false by default; Empty creates one shared
 * instance on first read and returns it afterwards.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackMeleeComponent : GameDataComponent
	{
		public static AttackMeleeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackMeleeComponent();
				}
				return s_empty;
			}
		}

		public bool IsUnarmed { get; private set; }


		private static AttackMeleeComponent s_empty = null;
	}
}
