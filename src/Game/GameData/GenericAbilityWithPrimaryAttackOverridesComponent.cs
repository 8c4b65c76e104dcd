/*
 * Stores the one extra field of an ability that overrides its primary attacks: the defense they
 * are checked against, DefenseType.None by default.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GenericAbilityWithPrimaryAttackOverridesComponent : GameDataComponent
	{
		public static GenericAbilityWithPrimaryAttackOverridesComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericAbilityWithPrimaryAttackOverridesComponent();
				}
				return s_empty;
			}
		}

		public DefenseType DefendedBy { get; private set; } = DefenseType.None;


		private static GenericAbilityWithPrimaryAttackOverridesComponent s_empty = null;
	}
}
