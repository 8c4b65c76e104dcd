/*
 * Holds what an equippable item needs: its permitted slot, whether it takes both hands, and links
 * to its attack, proficiency ability and soulbind records. Each link is read through a property
 * that substitutes the matching Empty record for a null field, so callers test for emptiness
 * instead of null. EquipmentSlot starts at PermittedEquipmentSlot.None.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class EquippableComponent : GameDataComponent
	{
		public static EquippableComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new EquippableComponent();
				}
				return s_empty;
			}
		}

		public PermittedEquipmentSlot EquipmentSlot { get; private set; } = PermittedEquipmentSlot.None;
		public bool IsTwoHanded { get; private set; }
		public AttackBaseGameData Attack
		{
			get { return m_attack ?? AttackBaseGameData.Empty; }
			private set { m_attack = value; }
		}
		public Guid AttackID { get { return Attack.ID; } }
		public GenericAbilityGameData ProficientAbility
		{
			get { return m_proficientAbility ?? GenericAbilityGameData.Empty; }
			private set { m_proficientAbility = value; }
		}
		public Guid ProficientAbilityID { get { return ProficientAbility.ID; } }
		public SoulbindGameData Soulbind
		{
			get { return m_soulbind ?? SoulbindGameData.Empty; }
			private set { m_soulbind = value; }
		}

		private AttackBaseGameData m_attack;
		private GenericAbilityGameData m_proficientAbility;
		private SoulbindGameData m_soulbind;

		private static EquippableComponent s_empty = null;
	}
}
