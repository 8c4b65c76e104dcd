using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// An equippable item held in the hands to attack with.
	/// </summary>
	[Serializable]
	public class Weapon : Equippable
	{
		public WeaponGameData WeaponGameData
		{
			get { return ItemData as WeaponGameData ?? WeaponGameData.Empty; }
		}

		public WeaponType EquipmentType
		{
			get { return WeaponGameData.EquipmentType; }
		}

		/// <summary>
		/// A weapon of the universal type needs no proficiency.
		/// </summary>
		public bool IsUniversalType
		{
			get { return EquipmentType == WeaponType.All; }
		}

		protected override bool IsProficient(CharacterStats stats)
		{
			return IsUniversalType || stats.StatusEffectManager.HasStatusEffect(StatusEffectType.WeaponProficiency, new StatusEffectQueryParams { WeaponType = EquipmentType });
		}
	}
}
