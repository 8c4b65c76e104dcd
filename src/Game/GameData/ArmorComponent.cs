/*
 * Holds armor's speed factor, its flat rating and the damage types it ignores. It answers rating
 * and immunity queries per damage type.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ArmorComponent : GameDataComponent
	{
		public static ArmorComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ArmorComponent();
				}
				return s_empty;
			}
		}

		public float SpeedFactor { get; private set; } = 1f;
		public float ArmorRating { get; private set; }
		public DamageType[] ImmuneDamageTypes { get; private set; } = new DamageType[0];

		/// <summary>
		/// The armor's rating against a damage type; raw damage goes through every armor.
		/// </summary>
		public float CalculateArmorRating(DamageType damageType)
		{
			// For example, with a rating of 8, every damage type gets 8 except Raw, which gets 0.
			return damageType == DamageType.Raw ? 0f : ArmorRating;
		}

		public bool IsImmuneToDamageType(DamageType damageType)
		{
			// This is a linear scan, and the default empty array makes every type non-immune.
			return Array.IndexOf(ImmuneDamageTypes, damageType) >= 0;
		}

		private static ArmorComponent s_empty = null;
	}
}
