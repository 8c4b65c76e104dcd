/*
 * Holds what one character wears and wields: a fixed array of body slots, four weapon sets that
 * each have a primary and a secondary weapon, and one grimoire or trinket. Slot lookups send hand
 * slots to a weapon set, chosen by index or by the selected set, and send other valid slots to the
 * body array. As an item container it enumerates every non-null item. It hands removal and
 * equipping to the owning Equipment, so the owner decides what is actually removed or equipped.
 */
using System.Collections;
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The items a character has equipped: one item per body slot, the weapon sets (one of them
	/// selected, whose weapons are the ones in hand) and the grimoire or trinket.
	/// </summary>
	public class EquipmentSet : IItemContainer
	{
		public const int WeaponSetCount = 4;

		/// <summary>
		/// Indexed by EquipmentSlot value; the entries for hand slots are never read or written,
		/// because those slots go to the weapon sets.
		/// </summary>
		private readonly Equippable[] m_slots = new Equippable[(int)EquipmentSlot.Count];
		private readonly WeaponSet[] m_weaponSets = new WeaponSet[WeaponSetCount];
		/// <summary>
		/// Remembered weapons keyed by slot alone, so the weapon set index passed to the cache
		/// methods does not keep sets apart.
		/// </summary>
		private readonly Dictionary<EquipmentSlot, Equippable> m_cachedWeapons = new Dictionary<EquipmentSlot, Equippable>();

		public EquipmentSet(Equipment owner)
		{
			Owner = owner;
			// Every set is created up front, so the array never holds null and the enumerator
			// reads sets without checks.
			for (int i = 0; i < m_weaponSets.Length; i++)
			{
				m_weaponSets[i] = new WeaponSet();
			}
		}

		public Equipment Owner { get; private set; }

		public WeaponSet[] WeaponSets
		{
			get { return m_weaponSets; }
		}

		public int SelectedWeaponSet { get; set; }

		public Equippable PrimaryWeapon
		{
			get { return GetSelectedWeaponSet().PrimaryWeapon; }
		}

		public Equippable SecondaryWeapon
		{
			get { return GetSelectedWeaponSet().SecondaryWeapon; }
		}

		public Equippable Chest
		{
			get { return m_slots[(int)EquipmentSlot.Armor]; }
		}

		public Equippable GrimoireOrTrinket { get; set; }

		public WeaponSet GetSelectedWeaponSet()
		{
			// Clamp keeps an out-of-range selection inside the array: with four sets, -1 reads set
			// 0 and 7 reads set 3.
			return m_weaponSets[Mathf.Clamp(SelectedWeaponSet, 0, m_weaponSets.Length - 1)];
		}

		/// <summary>
		/// The item in the slot; hand slots are those of the selected weapon set.
		/// </summary>
		public Equippable GetItemInSlot(EquipmentSlot slot)
		{
			return GetItemInSlot(slot, SelectedWeaponSet);
		}

		public Equippable GetItemInSlot(EquipmentSlot slot, int weaponSet)
		{
			if (IsHandSlot(slot))
			{
				WeaponSet set = GetWeaponSet(weaponSet);
				if (set == null)
				{
					return null;
				}
				// PrimaryWeapon2 and SecondaryWeapon2 read the same two fields as the first pair;
				// the set index, not the slot, decides which set is used.
				return IsPrimaryHand(slot) ? set.PrimaryWeapon : set.SecondaryWeapon;
			}
			// Values outside the enum's range yield null.
			return IsBodySlot(slot) ? m_slots[(int)slot] : null;
		}

		/// <summary>
		/// Puts the item in the slot and returns the one that was there.
		/// </summary>
		public Equippable SetItemInSlot(EquipmentSlot slot, int weaponSet, Equippable item)
		{
			Equippable previous;
			if (IsHandSlot(slot))
			{
				WeaponSet set = GetWeaponSet(weaponSet);
				if (set == null)
				{
					// When no set exists at that index, the item is handed straight back, so the
					// caller still holds it.
					return item;
				}
				if (IsPrimaryHand(slot))
				{
					previous = set.PrimaryWeapon;
					set.PrimaryWeapon = item;
				}
				else
				{
					previous = set.SecondaryWeapon;
					set.SecondaryWeapon = item;
				}
				return previous;
			}
			if (!IsBodySlot(slot))
			{
				// A slot that is neither a hand slot nor a valid body slot also returns the item
				// unchanged.
				return item;
			}
			previous = m_slots[(int)slot];
			m_slots[(int)slot] = item;
			return previous;
		}

		/// <summary>
		/// Remembers the weapon in the hand, so a temporary change of gear can be told from it.
		/// </summary>
		public void CacheRelatedWeaponPointers(EquipmentSlot slot, int weaponSet)
		{
			m_cachedWeapons[slot] = GetItemInSlot(slot, weaponSet);
		}

		/// <summary>
		/// Forgets the remembered weapon of the hand.
		/// </summary>
		public void ResetRelatedWeaponPointers(EquipmentSlot slot, int weaponSet)
		{
			m_cachedWeapons.Remove(slot);
		}

		public static bool IsHandSlot(EquipmentSlot slot)
		{
			return slot == EquipmentSlot.PrimaryWeapon || slot == EquipmentSlot.SecondaryWeapon
				|| slot == EquipmentSlot.PrimaryWeapon2 || slot == EquipmentSlot.SecondaryWeapon2;
		}

		public static bool IsPrimaryHand(EquipmentSlot slot)
		{
			return slot == EquipmentSlot.PrimaryWeapon || slot == EquipmentSlot.PrimaryWeapon2;
		}

		private static bool IsBodySlot(EquipmentSlot slot)
		{
			// The range test stops an integer cast to EquipmentSlot from indexing past the slot
			// array.
			return slot >= 0 && slot < EquipmentSlot.Count && !IsHandSlot(slot);
		}

		private WeaponSet GetWeaponSet(int index)
		{
			// A negative index means the selected set. Unlike GetSelectedWeaponSet, an index at or
			// past the array length gives null instead of being clamped.
			if (index < 0)
			{
				index = SelectedWeaponSet;
			}
			return index < m_weaponSets.Length ? m_weaponSets[index] : null;
		}

		#region IItemContainer

		public GameObject GetGameObject()
		{
			return Owner != null ? Owner.gameObject : null;
		}

		public void DestroyItem(Item item)
		{
			Equippable equippable = item as Equippable;
			// The item is destroyed only after the owner reports that it removed it, so an item
			// the owner does not hold is left alone.
			if (equippable != null && Owner != null && Owner.Remove(equippable))
			{
				equippable.Destroy();
			}
		}

		public Item ReplaceItem(Item currentItem, Item newItem)
		{
			Equippable current = currentItem as Equippable;
			// Returns null, and equips nothing, when the current item is not equippable or the
			// owner cannot remove it. A new item that is not equippable leaves the slot empty, yet
			// the removed item is still returned.
			if (current == null || Owner == null || !Owner.Remove(current))
			{
				return null;
			}
			Equippable replacement = newItem as Equippable;
			if (replacement != null)
			{
				Owner.Equip(replacement);
			}
			return current;
		}

		/// <summary>
		/// The order is body slots, then each weapon set's primary and secondary weapon, then the
		/// grimoire or trinket; empty slots are skipped.
		/// </summary>
		public IEnumerator<Item> GetEnumerator()
		{
			for (int i = 0; i < m_slots.Length; i++)
			{
				if (m_slots[i] != null)
				{
					yield return m_slots[i];
				}
			}
			for (int i = 0; i < m_weaponSets.Length; i++)
			{
				if (m_weaponSets[i].PrimaryWeapon != null)
				{
					yield return m_weaponSets[i].PrimaryWeapon;
				}
				if (m_weaponSets[i].SecondaryWeapon != null)
				{
					yield return m_weaponSets[i].SecondaryWeapon;
				}
			}
			if (GrimoireOrTrinket != null)
			{
				yield return GrimoireOrTrinket;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		#endregion
	}
}
