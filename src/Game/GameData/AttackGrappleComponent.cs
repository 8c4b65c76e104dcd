/*
 * Holds a grapple attack's knockdown time and the attack that deals its damage; Empty builds one
 * shared instance on first read and returns it afterwards.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackGrappleComponent : GameDataComponent
	{
		public static AttackGrappleComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackGrappleComponent();
				}
				return s_empty;
			}
		}

		public float KnockdownTime { get; private set; }
		public AttackBaseGameData DamageAttack
		{
			// An unset attack reads as AttackBaseGameData.Empty, so DamageAttackID gives that
			// object's ID instead of throwing.
			get { return m_damageAttack ?? AttackBaseGameData.Empty; }
			private set { m_damageAttack = value; }
		}
		public Guid DamageAttackID { get { return DamageAttack.ID; } }

		private AttackBaseGameData m_damageAttack;

		private static AttackGrappleComponent s_empty = null;
	}
}
