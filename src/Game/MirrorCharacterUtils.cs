using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Helpers for the stand-in characters that show the player's choices (the paper doll and the
	/// character being created).
	/// </summary>
	public static class MirrorCharacterUtils
	{
		/// <summary>
		/// Replaces everything the character has equipped with the set's gear.
		/// </summary>
		public static void LoadEquipment(GameObject character, EquipmentSetData set)
		{
			Equipment equipment = character != null ? character.GetComponent<Equipment>() : null;
			if (equipment == null || set == null)
			{
				return;
			}
			for (EquipmentSlot slot = 0; slot < EquipmentSlot.Count; slot++)
			{
				Equippable removed = equipment.UnEquip(slot);
				if (removed != null)
				{
					removed.Destroy();
				}
			}
			for (int i = 0; i < set.Items.Count; i++)
			{
				EquippableGameData data = set.Items[i] != null ? set.Items[i].Data : null;
				if (DataObject.IsNullOrEmpty(data))
				{
					continue;
				}
				Equippable item = ItemManager.Allocate(data) as Equippable;
				if (item != null)
				{
					equipment.EquipDiscard(item);
				}
			}
		}
	}
}
