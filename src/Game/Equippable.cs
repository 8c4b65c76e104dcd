using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An item a character can wear or wield. While equipped it belongs to its owner's
	/// Equipment, and an item with an attack holds that attack for its owner.
	/// </summary>
	[Serializable]
	public class Equippable : Item
	{
		[NonSerialized]
		private AttackBase m_attack;
		[NonSerialized]
		private Equipment m_ownerEquipment;

		public EquippableGameData EquippableGameData
		{
			get { return ItemData as EquippableGameData ?? EquippableGameData.Empty; }
		}

		/// <summary>
		/// The equipment the item is equipped in, or null.
		/// </summary>
		public Equipment OwnerEquipment
		{
			get { return m_ownerEquipment; }
		}

		/// <summary>
		/// The slot the item was last equipped in.
		/// </summary>
		public EquipmentSlot EquippedSlot { get; private set; }

		/// <summary>
		/// The item's attack for its current owner, or null for items without one.
		/// </summary>
		public AttackBase Attack
		{
			get { return m_attack; }
		}

		/// <summary>
		/// The item's model in the owner's hand or on its body; null while nothing is shown.
		/// </summary>
		public GameObject ItemRenderer { get; set; }

		/// <summary>
		/// The item's bond with its wielder; null for items that are not soulbound.
		/// </summary>
		public Soulbind Soulbind { get; set; }

		/// <summary>
		/// Only the player character may use the item.
		/// </summary>
		public bool RestrictedToPlayer;

		public bool IsTwoHanded
		{
			get { return EquippableGameData.IsTwoHanded; }
		}

		public ArmorComponent GetArmorComponent()
		{
			return EquippableGameData.GetComponent(typeof(ArmorComponent)) as ArmorComponent;
		}

		public ShieldComponent GetShieldComponent()
		{
			return EquippableGameData.GetComponent(typeof(ShieldComponent)) as ShieldComponent;
		}

		/// <summary>
		/// An item whose record links a soulbind record gets its bond with that record.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			if (!DataObject.IsNullOrEmpty(EquippableGameData.Soulbind))
			{
				Soulbind = new Soulbind { GameData = EquippableGameData.Soulbind, Equippable = this };
			}
		}

		/// <summary>
		/// Puts the item in an owner's equipment (null takes it out), making its attack for the owner.
		/// </summary>
		public virtual void SetOwner(Equipment equipment, EquipmentSlot slot)
		{
			m_ownerEquipment = equipment;
			EquippedSlot = slot;
			StoredInventory = equipment != null ? equipment.CurrentItems : null;
			GameObject owner = equipment != null ? equipment.gameObject : null;
			if (owner == null)
			{
				m_attack = null;
				return;
			}
			if (m_attack == null && !DataObject.IsNullOrEmpty(EquippableGameData.Attack))
			{
				m_attack = AttackManager.AllocateAttack(EquippableGameData.Attack, owner);
				if (m_attack != null)
				{
					m_attack.Origin = this;
				}
			}
			else if (m_attack != null)
			{
				m_attack.Owner = owner;
			}
		}

		/// <summary>
		/// The wearer: an equipped item's effects come from the character it is equipped on.
		/// </summary>
		public override GameObject GetStatusEffectOriginGameObjectOwner()
		{
			return m_ownerEquipment != null ? m_ownerEquipment.gameObject : null;
		}

		/// <summary>
		/// Gives or takes the owner's proficiency ability for the item, as the owner is or is not
		/// proficient with it.
		/// </summary>
		public virtual void ValidateProficiencyAbility(GameObject owner)
		{
			CharacterStats stats = owner != null ? owner.GetComponent<CharacterStats>() : null;
			if (stats == null || DataObject.IsNullOrEmpty(EquippableGameData.ProficientAbility))
			{
				return;
			}
			if (IsProficient(stats))
			{
				stats.AddProficiencyAbility(this);
			}
			else
			{
				stats.RemoveProficiencyAbility(this);
			}
		}

		protected virtual bool IsProficient(CharacterStats stats)
		{
			return true;
		}

		/// <summary>
		/// The item's mods add their effects to a target its attack hit.
		/// </summary>
		public void ApplyItemModAttackEffects(GameObject owner, CharacterStats targetStats, DamageInfo hitInfo, List<StatusEffectAddResult> appliedEffects)
		{
		}

		/// <summary>
		/// The item's mods add their bonus damage to a hit.
		/// </summary>
		public void ApplyItemModDamageProcs(DamageInfo damage)
		{
		}

		/// <summary>
		/// The effects the item puts on its owner each time its attack is launched.
		/// </summary>
		public void ApplyLaunchEffects(GameObject owner)
		{
		}

		/// <summary>
		/// The effects the item puts on its owner once per attack, at its first hit.
		/// </summary>
		public void ApplyOneHitLaunchEffects(GameObject owner)
		{
		}
	}
}
