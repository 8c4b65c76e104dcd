/*
 * Adds a weapon type and a noise level to equippable data by forwarding to a WeaponComponent,
 * which is linked after the base links run. Without the component the weapon reads as Unarmed with
 * the empty noise level.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A weapon: its weapon type and how loud its attacks are.
	/// </summary>
	public class WeaponGameData : EquippableGameData
	{
		public new const string DataTypeID = "3efc3d4a-29fa-4ff1-a2c4-abb88eed062f";
		public new const string BundleName = "items";

		public WeaponGameData() {}

		/// <summary>
		/// Hides EquippableGameData's Empty; this one is built and initialized once on first
		/// access.
		/// </summary>
		public new static WeaponGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeaponComponent WeaponComponent { get; private set; }

		/// <summary>
		/// Reads a null component, and throws, until AssignComponentLinks has run.
		/// </summary>
		public WeaponType EquipmentType { get { return WeaponComponent.EquipmentType; } }
		public NoiseLevelGameData NoiseLevel { get { return WeaponComponent.NoiseLevel; } }
		public Guid NoiseLevelID { get { return WeaponComponent.NoiseLevelID; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			WeaponComponent = GetComponent(typeof(WeaponComponent)) as WeaponComponent;
			if (WeaponComponent == null) WeaponComponent = Game.GameData.WeaponComponent.Empty;
		}

		private static WeaponGameData s_empty = null;
	}
}
