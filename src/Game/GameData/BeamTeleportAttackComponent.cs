/*
 * Holds four independent flags about hitting with the primary and secondary attacks and hitting
 * the target with each, all false by default; Empty is a shared instance created on first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BeamTeleportAttackComponent : GameDataComponent
	{
		public static BeamTeleportAttackComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BeamTeleportAttackComponent();
				}
				return s_empty;
			}
		}

		public bool HitWithPrimaryAttack { get; private set; }
		public bool HitWithSecondaryAttack { get; private set; }
		public bool HitTargetWithPrimaryAttack { get; private set; }
		public bool HitTargetWithSecondaryAttack { get; private set; }


		private static BeamTeleportAttackComponent s_empty = null;
	}
}
