/*
 * Holds an area attack's shape. The blast radius defaults to 0 and the damage angle to 360, a full
 * turn in degrees, and Empty reports those values.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackAOEComponent : GameDataComponent
	{
		public static AttackAOEComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackAOEComponent();
				}
				return s_empty;
			}
		}

		public float BlastRadius { get; private set; }
		public float DamageAngle { get; private set; } = 360f;


		private static AttackAOEComponent s_empty = null;
	}
}
