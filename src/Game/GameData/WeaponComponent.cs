/*
 * Holds a weapon's type, Unarmed by default, and its noise level; the noise level falls back to
 * NoiseLevelGameData.Empty, so both it and its ID can always be read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class WeaponComponent : GameDataComponent
	{
		public static WeaponComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponComponent();
				}
				return s_empty;
			}
		}

		public WeaponType EquipmentType { get; private set; } = WeaponType.Unarmed;
		public NoiseLevelGameData NoiseLevel
		{
			get { return m_noiseLevel ?? NoiseLevelGameData.Empty; }
			private set { m_noiseLevel = value; }
		}
		/// <summary>
		/// The ID of the empty fallback when no noise level is set.
		/// </summary>
		public Guid NoiseLevelID { get { return NoiseLevel.ID; } }

		private NoiseLevelGameData m_noiseLevel;

		private static WeaponComponent s_empty = null;
	}
}
