using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// What a character wears and wields. The weapons of the selected weapon set give the
	/// character's primary and secondary attacks; with empty hands it fights unarmed.
	/// </summary>
	public class Equipment : OnyxBehavior
	{
		public OnyxEvent<GameObject, EquipmentChangedEventArgs> OnEquipmentChanged = new OnyxEvent<GameObject, EquipmentChangedEventArgs>();

		private EquipmentSet m_currentItems;
		private AnimationController m_animController;
		private CharacterStats m_stats;
		private bool m_weaponsSheathed = true;
		private readonly HashSet<string> m_hiddenSlots = new HashSet<string>();
		private readonly List<GameDataReference> m_props = new List<GameDataReference>();
		private readonly Dictionary<bool, List<SummonedWeapon>> m_summonedWeapons = new Dictionary<bool, List<SummonedWeapon>>
		{
			{ true, new List<SummonedWeapon>() },
			{ false, new List<SummonedWeapon>() },
		};

		/// <summary>
		/// A weapon a status effect put in a hand, and the item it displaced.
		/// </summary>
		private class SummonedWeapon
		{
			public Equippable Weapon;
			public Equippable Displaced;
			public StatusEffectInstance Effect;
		}

		public EquipmentSet CurrentItems
		{
			get
			{
				if (m_currentItems == null)
				{
					m_currentItems = new EquipmentSet(this);
				}
				return m_currentItems;
			}
		}

		/// <summary>
		/// Set while a change of form swaps the character's gear.
		/// </summary>
		public bool IsChangeFormEquip { get; set; }

		/// <summary>
		/// Set while a summoned weapon goes into or out of a hand.
		/// </summary>
		public bool IsSwappingSummonedWeapon { get; set; }

		public AttackBase PrimaryAttack
		{
			get
			{
				Equippable primary = CurrentItems.PrimaryWeapon;
				if (primary != null)
				{
					return primary.Attack;
				}
				return Stats != null ? Stats.PrimaryUnarmedAttack : null;
			}
		}

		/// <summary>
		/// The off-hand weapon's attack; the second fist when both hands are empty; otherwise none.
		/// </summary>
		public AttackBase SecondaryAttack
		{
			get
			{
				Equippable secondary = CurrentItems.SecondaryWeapon;
				if (secondary != null)
				{
					return secondary is Weapon ? secondary.Attack : null;
				}
				if (CurrentItems.PrimaryWeapon == null && Stats != null)
				{
					return Stats.SecondaryUnarmedAttack;
				}
				return null;
			}
		}

		public bool IsDualWielding
		{
			get { return CurrentItems.PrimaryWeapon is Weapon && CurrentItems.SecondaryWeapon is Weapon; }
		}

		public bool IsWieldingTwoHandedWeapon
		{
			get
			{
				Equippable primary = CurrentItems.PrimaryWeapon;
				return primary is Weapon && primary.IsTwoHanded;
			}
		}

		private CharacterStats Stats
		{
			get
			{
				if (m_stats == null)
				{
					m_stats = GetComponent<CharacterStats>();
				}
				return m_stats;
			}
		}

		/// <summary>
		/// The character starts with the gear of its record's equipment set.
		/// </summary>
		protected override void OnyxStart()
		{
			base.OnyxStart();
			m_animController = GetComponent<AnimationController>();
			if (m_animController != null)
			{
				m_animController.OnEventHideSlot += HandleAnimHideSlot;
				m_animController.OnEventShowSlot += HandleAnimShowSlot;
			}
			CharacterStatsGameData record = Stats != null ? Stats.CharacterStatsData.Data : null;
			EquipmentSetComponent set = record != null ? record.GetComponent<EquipmentSetComponent>() : null;
			if (set == null)
			{
				return;
			}
			EquipDefault(set.Head, EquipmentSlot.Head, 0);
			EquipDefault(set.Chest, EquipmentSlot.Armor, 0);
			for (int i = 0; i < set.WeaponSets.Length && i < CurrentItems.WeaponSets.Length; i++)
			{
				if (set.WeaponSets[i] != null)
				{
					EquipDefault(set.WeaponSets[i].PrimaryWeapon, EquipmentSlot.PrimaryWeapon, i);
					EquipDefault(set.WeaponSets[i].SecondaryWeapon, EquipmentSlot.SecondaryWeapon, i);
				}
			}
		}

		protected override void OnyxDestroy()
		{
			if (m_animController != null)
			{
				m_animController.OnEventHideSlot -= HandleAnimHideSlot;
				m_animController.OnEventShowSlot -= HandleAnimShowSlot;
			}
			base.OnyxDestroy();
		}

		private void EquipDefault(EquippableGameData data, EquipmentSlot slot, int weaponSet)
		{
			if (DataObject.IsNullOrEmpty(data))
			{
				return;
			}
			Equippable item = ItemManager.Allocate(data) as Equippable;
			if (item == null)
			{
				return;
			}
			Equippable replaced = Equip(item, slot, weaponSet);
			if (replaced != null)
			{
				replaced.Destroy();
			}
		}

		#region Equipping

		/// <summary>
		/// Equips the item where it goes and returns the item it replaced, or null.
		/// </summary>
		public Equippable Equip(Equippable item)
		{
			if (item == null)
			{
				return null;
			}
			return Equip(item, GetSlotFor(item), CurrentItems.SelectedWeaponSet);
		}

		/// <summary>
		/// Equips the item and destroys the one it replaced.
		/// </summary>
		public void EquipDiscard(Equippable item)
		{
			Equippable replaced = Equip(item);
			if (replaced != null)
			{
				replaced.Destroy();
			}
		}

		public Equippable UnEquip(EquipmentSlot slot)
		{
			return UnEquip(slot, CurrentItems.SelectedWeaponSet);
		}

		/// <summary>
		/// Takes the item out of the slot (of the weapon set, for a hand) and returns it, or null.
		/// </summary>
		public Equippable UnEquip(EquipmentSlot slot, int weaponSet)
		{
			Equippable item = CurrentItems.GetItemInSlot(slot, weaponSet);
			if (item == null)
			{
				return null;
			}
			ReleaseItem(item);
			CurrentItems.SetItemInSlot(slot, weaponSet, null);
			RaiseChanged(slot, item, null);
			return item;
		}

		/// <summary>
		/// Takes the item out of wherever it is equipped; returns whether it was equipped here.
		/// </summary>
		public bool Remove(Equippable item)
		{
			if (item == null)
			{
				return false;
			}
			if (CurrentItems.GrimoireOrTrinket == item)
			{
				ReleaseItem(item);
				CurrentItems.GrimoireOrTrinket = null;
				return true;
			}
			for (int set = 0; set < CurrentItems.WeaponSets.Length; set++)
			{
				if (CurrentItems.WeaponSets[set].PrimaryWeapon == item)
				{
					return UnEquip(EquipmentSlot.PrimaryWeapon, set) != null;
				}
				if (CurrentItems.WeaponSets[set].SecondaryWeapon == item)
				{
					return UnEquip(EquipmentSlot.SecondaryWeapon, set) != null;
				}
			}
			for (EquipmentSlot slot = 0; slot < EquipmentSlot.Count; slot++)
			{
				if (!EquipmentSet.IsHandSlot(slot) && CurrentItems.GetItemInSlot(slot) == item)
				{
					return UnEquip(slot) != null;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether another equipped item gives the same proficiency ability as this one.
		/// </summary>
		public bool HasDuplicateProficiencies(Equippable equippable)
		{
			if (equippable == null || DataObject.IsNullOrEmpty(equippable.EquippableGameData.ProficientAbility))
			{
				return false;
			}
			foreach (Item item in CurrentItems)
			{
				Equippable other = item as Equippable;
				if (other != null && other != equippable && other.EquippableGameData.ProficientAbility == equippable.EquippableGameData.ProficientAbility)
				{
					return true;
				}
			}
			return false;
		}

		private Equippable Equip(Equippable item, EquipmentSlot slot, int weaponSet)
		{
			if (item is Grimoire)
			{
				Equippable previousGrimoire = CurrentItems.GrimoireOrTrinket;
				if (previousGrimoire != null)
				{
					ReleaseItem(previousGrimoire);
				}
				CurrentItems.GrimoireOrTrinket = item;
				item.SetOwner(this, slot);
				return previousGrimoire;
			}
			Equippable previous = CurrentItems.GetItemInSlot(slot, weaponSet);
			if (previous != null)
			{
				ReleaseItem(previous);
			}
			CurrentItems.SetItemInSlot(slot, weaponSet, item);
			item.SetOwner(this, slot);
			item.ValidateProficiencyAbility(gameObject);
			RaiseChanged(slot, previous, item);
			return previous;
		}

		private void ReleaseItem(Equippable item)
		{
			if (Stats != null && !DataObject.IsNullOrEmpty(item.EquippableGameData.ProficientAbility))
			{
				Stats.RemoveProficiencyAbility(item);
			}
			item.SetOwner(null, item.EquippedSlot);
		}

		/// <summary>
		/// Where an item goes: shields in the off hand, weapons in the main hand (or the off hand
		/// when the main hand holds a one-handed weapon), armor on the body, the rest on the head.
		/// </summary>
		private EquipmentSlot GetSlotFor(Equippable item)
		{
			if (item is Shield)
			{
				return EquipmentSlot.SecondaryWeapon;
			}
			if (item is Weapon)
			{
				Equippable primary = CurrentItems.PrimaryWeapon;
				if (primary != null && !primary.IsTwoHanded && !item.IsTwoHanded && CurrentItems.SecondaryWeapon == null)
				{
					return EquipmentSlot.SecondaryWeapon;
				}
				return EquipmentSlot.PrimaryWeapon;
			}
			if (item.GetArmorComponent() != null)
			{
				return EquipmentSlot.Armor;
			}
			return EquipmentSlot.Head;
		}

		private void RaiseChanged(EquipmentSlot slot, Equippable oldItem, Equippable newItem)
		{
			EquipmentChangedEventArgs args = new EquipmentChangedEventArgs(slot, oldItem, newItem, IsSwappingSummonedWeapon, !IsChangeFormEquip && !IsSwappingSummonedWeapon && GameState.InCombat);
			OnEquipmentChanged.Trigger(gameObject, args);
		}

		#endregion

		#region Summoned weapons

		/// <summary>
		/// Puts a weapon made from the data in the hand of the slot (PrimaryWeapon2 is the main
		/// hand, SecondaryWeapon2 the off hand) for the status effect, keeping what was there.
		/// </summary>
		public void PushSummonedWeapon(EquippableGameData data, EquipmentSlot slot, StatusEffectInstance effect)
		{
			Equippable weapon = ItemManager.Allocate(data) as Equippable;
			if (weapon == null)
			{
				return;
			}
			bool primary = EquipmentSet.IsPrimaryHand(slot);
			EquipmentSlot hand = primary ? EquipmentSlot.PrimaryWeapon : EquipmentSlot.SecondaryWeapon;
			bool wasSwapping = IsSwappingSummonedWeapon;
			IsSwappingSummonedWeapon = true;
			Equippable displaced = Equip(weapon, hand, CurrentItems.SelectedWeaponSet);
			IsSwappingSummonedWeapon = wasSwapping;
			m_summonedWeapons[primary].Add(new SummonedWeapon { Weapon = weapon, Displaced = displaced, Effect = effect });
		}

		/// <summary>
		/// Takes the last summoned weapon out of the hand and puts back what it displaced.
		/// </summary>
		public void PopSummonedWeapon(EquipmentSlot slot)
		{
			bool primary = EquipmentSet.IsPrimaryHand(slot);
			List<SummonedWeapon> stack = m_summonedWeapons[primary];
			if (stack.Count == 0)
			{
				return;
			}
			SummonedWeapon summoned = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			EquipmentSlot hand = primary ? EquipmentSlot.PrimaryWeapon : EquipmentSlot.SecondaryWeapon;
			bool wasSwapping = IsSwappingSummonedWeapon;
			IsSwappingSummonedWeapon = true;
			if (CurrentItems.GetItemInSlot(hand) == summoned.Weapon)
			{
				UnEquip(hand);
				if (summoned.Displaced != null)
				{
					Equip(summoned.Displaced, hand, CurrentItems.SelectedWeaponSet);
				}
			}
			IsSwappingSummonedWeapon = wasSwapping;
			summoned.Weapon.Destroy();
		}

		/// <summary>
		/// Ends the status effects that summoned weapons into the hand of the slot, which takes
		/// the weapons out again.
		/// </summary>
		public void ClearSummonEffectInSlot(EquipmentSlot slot)
		{
			List<SummonedWeapon> stack = m_summonedWeapons[EquipmentSet.IsPrimaryHand(slot)];
			for (int i = stack.Count - 1; i >= 0; i--)
			{
				if (i >= stack.Count)
				{
					continue;
				}
				StatusEffectInstance effect = stack[i].Effect;
				if (effect != null)
				{
					effect.Remove(false);
				}
			}
			while (stack.Count > 0)
			{
				PopSummonedWeapon(slot);
			}
		}

		#endregion

		#region Armor and shields

		/// <summary>
		/// The summed armor rating of the items worn (the hands' of the selected weapon set)
		/// against the damage type.
		/// </summary>
		public float CalculateArmorRating(DamageType damageType, GameObject owner, StatBreakdown breakdown)
		{
			float armorRating = 0f;
			foreach (Equippable item in GetWornItems())
			{
				ArmorComponent armor = item.GetArmorComponent();
				if (armor != null)
				{
					armorRating += StatBreakdown.AddAdditiveBonus(breakdown, armor.CalculateArmorRating(damageType), item);
				}
			}
			return armorRating;
		}

		public bool IsImmuneToDamageType(DamageType damageType)
		{
			foreach (Equippable item in GetWornItems())
			{
				ArmorComponent armor = item.GetArmorComponent();
				if (armor != null && armor.IsImmuneToDamageType(damageType))
				{
					return true;
				}
			}
			return false;
		}

		public bool HasShieldEquipped()
		{
			return GetShield() != null;
		}

		/// <summary>
		/// The bonus of the shield in hand to the defense; 0 without a shield.
		/// </summary>
		public int GetShieldBaseDefenseBonus(DefenseType defense, StatBreakdown breakdown)
		{
			Shield shield = GetShield();
			return shield != null ? StatBreakdown.AddAdditiveBonus(breakdown, shield.GetDefenseBonus(defense), shield) : 0;
		}

		/// <summary>
		/// The shield's effect on its bearer's accuracy (usually a penalty); 0 without a shield.
		/// </summary>
		public int GetShieldAccuracyBonus(StatBreakdown breakdown)
		{
			Shield shield = GetShield();
			return shield != null ? StatBreakdown.AddAdditiveBonus(breakdown, shield.GetAccuracyBonus(), shield) : 0;
		}

		private Shield GetShield()
		{
			return CurrentItems.SecondaryWeapon as Shield ?? CurrentItems.PrimaryWeapon as Shield;
		}

		private IEnumerable<Equippable> GetWornItems()
		{
			for (EquipmentSlot slot = 0; slot < EquipmentSlot.Count; slot++)
			{
				if (slot == EquipmentSlot.PrimaryWeapon2 || slot == EquipmentSlot.SecondaryWeapon2)
				{
					continue;
				}
				Equippable item = CurrentItems.GetItemInSlot(slot);
				if (item != null)
				{
					yield return item;
				}
			}
		}

		#endregion

		#region Showing

		/// <summary>
		/// Draws (false) or puts away (true) the weapons; returns whether that changed anything.
		/// </summary>
		public bool SheatheWeapons(bool sheathe)
		{
			if (m_weaponsSheathed == sheathe)
			{
				return false;
			}
			m_weaponsSheathed = sheathe;
			return true;
		}

		public void ShowSlot(EquipmentSlot slot)
		{
			m_hiddenSlots.Remove(slot.ToString());
		}

		/// <summary>
		/// An animation event hides the slot it names until a show event or the end of the action.
		/// </summary>
		public void HandleAnimHideSlot(object slotName, EventArgs args)
		{
			if (slotName != null)
			{
				m_hiddenSlots.Add(slotName.ToString());
			}
		}

		/// <summary>
		/// An animation event shows again the slot it names.
		/// </summary>
		public void HandleAnimShowSlot(object slotName, EventArgs args)
		{
			if (slotName != null)
			{
				m_hiddenSlots.Remove(slotName.ToString());
			}
		}

		/// <summary>
		/// An animation event takes the item named out of the hand; the item goes back to its slot.
		/// </summary>
		public void HandleAnimMoveFromHand(object slotName, EventArgs args)
		{
			if (slotName != null)
			{
				m_hiddenSlots.Remove(slotName.ToString());
			}
		}

		public void ToggleHideWeapons(bool hide, WeaponHideType which)
		{
			string primary = EquipmentSlot.PrimaryWeapon.ToString();
			string secondary = EquipmentSlot.SecondaryWeapon.ToString();
			bool primaryToo = which == WeaponHideType.Primary || which == WeaponHideType.All;
			bool secondaryToo = which == WeaponHideType.Secondary || which == WeaponHideType.All;
			if (primaryToo)
			{
				if (hide)
				{
					m_hiddenSlots.Add(primary);
				}
				else
				{
					m_hiddenSlots.Remove(primary);
				}
			}
			if (secondaryToo)
			{
				if (hide)
				{
					m_hiddenSlots.Add(secondary);
				}
				else
				{
					m_hiddenSlots.Remove(secondary);
				}
			}
		}

		/// <summary>
		/// Puts a prop (a mug, a broom) in the character's hand for an animation.
		/// </summary>
		public void PushAndEquipProps(GameDataReference props)
		{
			if (props != null && !props.IsEmpty())
			{
				m_props.Add(props);
			}
		}

		public void PopProp(GameDataReference props)
		{
			int index = m_props.LastIndexOf(props);
			if (index >= 0)
			{
				m_props.RemoveAt(index);
			}
		}

		public void ClearEquippedProps()
		{
			m_props.Clear();
		}

		/// <summary>
		/// The props in hand, the last pushed at the end.
		/// </summary>
		public IList<GameDataReference> EquippedProps
		{
			get { return m_props.AsReadOnly(); }
		}

		public bool IsSlotHidden(EquipmentSlot slot)
		{
			return m_hiddenSlots.Contains(slot.ToString());
		}

		#endregion
	}
}
