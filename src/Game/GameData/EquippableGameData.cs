/*
 * Extends ItemGameData with equip data read from an attached EquippableComponent: slot,
 * handedness, attack, proficiency ability and soulbind. Its DataTypeID, BundleName and Empty hide
 * the ItemGameData members of the same names, so which one is used depends on the static type the
 * caller names. AssignComponentLinks must run before the forwarding properties, which fall back to
 * the shared empty component when none is attached.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An item that can be equipped: the slots it fits, the attack it makes and the proficiency
	/// ability it grants.
	/// </summary>
	public class EquippableGameData : ItemGameData
	{
		public new const string DataTypeID = "5e54041e-840a-43e0-b59e-46e6b74b676a";
		public new const string BundleName = "items";

		public EquippableGameData() {}

		public new static EquippableGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new EquippableGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public EquippableComponent EquippableComponent { get; private set; }

		public PermittedEquipmentSlot EquipmentSlot { get { return EquippableComponent.EquipmentSlot; } }
		public bool IsTwoHanded { get { return EquippableComponent.IsTwoHanded; } }
		public AttackBaseGameData Attack { get { return EquippableComponent.Attack; } }
		public Guid AttackID { get { return EquippableComponent.AttackID; } }
		public GenericAbilityGameData ProficientAbility { get { return EquippableComponent.ProficientAbility; } }
		public Guid ProficientAbilityID { get { return EquippableComponent.ProficientAbilityID; } }
		public SoulbindGameData Soulbind { get { return EquippableComponent.Soulbind; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			EquippableComponent = GetComponent(typeof(EquippableComponent)) as EquippableComponent;
			if (EquippableComponent == null) EquippableComponent = Game.GameData.EquippableComponent.Empty;
		}

		/// <summary>
		/// An item with an attack lists the attack's stats.
		/// </summary>
		public override string GetStatBlockHelper(Item item, GameObject owner, StatusEffectFormatMode mode, bool advancedMode, StatBlockUtils.StringKeyColors color)
		{
			// Items whose attack is null or empty keep the base ItemGameData stat block.
			if (DataObject.IsNullOrEmpty(Attack))
			{
				return base.GetStatBlockHelper(item, owner, mode, advancedMode, color);
			}
			// Only owner and color reach the attack's text; item, mode and advancedMode are
			// ignored on this path.
			return Attack.GetString(null, owner, null, null, color);
		}

		private static EquippableGameData s_empty = null;
	}
}
