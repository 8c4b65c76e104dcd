/*
 * Lets the player pay to rest at an inn whose room prices scale with the attached Vendor's rates.
 * CanPurchaseRoom requires the room to be visible and, unless the inn is player-owned, affordable.
 * PurchaseRoom re-checks this and, for an inn not owned by the player, moves the cost from the
 * player to the vendor. It then rests the party in inn mode and gives each active member the
 * room's rest bonus in place of earlier inn bonuses.
 */
using UnityEngine;
using Game.GameData;
using Onyx;

namespace Game
{
	[RequireComponent( typeof(Vendor) )]
	public class Inn : MonoBehaviour
	{
		[Tooltip( "If set, costs are negated and not displayed." )]
		public bool IsPlayerOwned;

		[Tooltip( "List of rooms in this inn." )]
		public InnRoomGameDataReference[] Rooms;

		#region public interface
		public float GetCostMultiplier()
		{
			Vendor vendor = GetComponent<Vendor>();
			VendorRatesGameData rates = vendor.GetRates();
			return rates.InnMultiplier;
		}

		public bool CanPurchaseRoom( InnRoomGameData room )
		{
			if (!IsPlayerOwned && !GameState.PlayerCharacter.CanAfford( room.GetCost( this ) ))
			{
				return false;
			}

			if (!room.CanSee())
			{
				return false;
			}

			return true;
		}

		public void PurchaseRoom( InnRoomGameData room )
		{
			if (CanPurchaseRoom( room ))
			{
				int cost = room.GetCost( this );
				if (!IsPlayerOwned)
				{
					GameState.PlayerCharacter.Inventory.Money -= cost;

					Vendor vendor = GetComponent<Vendor>();
					// The Vendor may be missing or destroyed at this point; the player is still
					// charged either way.
					if (vendor)
					{
						vendor.Money += cost;
					}
				}

				Resting.Rest( RestMode.Inn, MovieType.None );

				if (!DataObject.IsNullOrEmpty( room.RestBonus ))
				{
					foreach (var party in SingletonBehavior<PartyManager>.Instance.GetActivePartyMembers())
					{
						if (party != null)
						{
							var stats = party.GetComponent<CharacterStats>();
							if (stats)
							{
								stats.ClearInnBonuses();
								stats.StatusEffectManager.AddNewEffect( room.RestBonus, null, false, 1.0f, false );
							}
						}
					}
				}
			}
		}
		#endregion
	}
}
