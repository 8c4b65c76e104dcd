using System;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The player's own character. It makes itself GameState.PlayerCharacter when it wakes.
	/// </summary>
	public class Player : OnyxBehavior
	{
		private CharacterStats m_stats;
		private PlayerInventory m_inventory;

		/// <summary>
		/// The ID of the game session this player character was made in.
		/// </summary>
		public Guid SessionID { get; set; } = Guid.NewGuid();

		public CharacterStats Stats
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
		/// The party's inventory, which holds the party's money.
		/// </summary>
		public PlayerInventory Inventory
		{
			get
			{
				if (m_inventory == null)
				{
					m_inventory = GetComponent<PlayerInventory>();
				}
				return m_inventory;
			}
		}

		/// <summary>
		/// The attack the player is choosing a target for, or null.
		/// </summary>
		public AttackBase CastingAttack { get; set; }

		/// <summary>
		/// Set while the character under the cursor would be attacked with advantage.
		/// </summary>
		public bool WantsAttackAdvantageCursor { get; set; }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			GameState.PlayerCharacter = this;
		}

		public bool CanAfford(int cost)
		{
			return cost <= 0 || (Inventory != null && Inventory.Money >= cost);
		}

		protected override void OnyxDestroy()
		{
			if (GameState.PlayerCharacter == this)
			{
				GameState.PlayerCharacter = null;
			}
			base.OnyxDestroy();
		}
	}
}
