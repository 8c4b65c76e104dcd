using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// An item went into or out of a slot of a character's equipment.
	/// </summary>
	public class EquipmentChangedEventArgs : EventArgs
	{
		public EquipmentChangedEventArgs(EquipmentSlot slot, Equippable oldEquippable, Equippable newEquippable, bool isSwappingSummonedWeapon, bool enforceRecoveryPenalty)
		{
			Slot = slot;
			OldEquippable = oldEquippable;
			NewEquippable = newEquippable;
			IsSwappingSummonedWeapon = isSwappingSummonedWeapon;
			EnforceRecoveryPenalty = enforceRecoveryPenalty;
		}

		public EquipmentSlot Slot { get; private set; }

		public Equippable OldEquippable { get; private set; }

		public Equippable NewEquippable { get; private set; }

		/// <summary>
		/// Set when the change puts a summoned weapon in a hand or takes one out.
		/// </summary>
		public bool IsSwappingSummonedWeapon { get; private set; }

		/// <summary>
		/// Whether the character pays the weapon-switch recovery for the change.
		/// </summary>
		public bool EnforceRecoveryPenalty { get; private set; }
	}
}
