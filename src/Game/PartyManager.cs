using System.Collections;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Keeps the party: its members in slot order, their status and type, and which of them the
	/// player has selected.
	/// </summary>
	public class PartyManager : SingletonBehavior<PartyManager>
	{
		public static OnyxEvent OnAnySelectionChanged = new OnyxEvent();
		public static OnyxEvent<GameObject, bool> OnActivePartyMembersChanged = new OnyxEvent<GameObject, bool>();
		public static OnyxEvent<GameObject> OnPartyMemberPermanentDeath = new OnyxEvent<GameObject>();
		public static OnyxEvent OnPartyMemberRevived = new OnyxEvent();

		/// <summary>
		/// The most primary members that can be in the active party at once.
		/// </summary>
		public const int MaxEffectivePrimaryPartyMembers = 5;

		private readonly List<PartyMemberData> m_members = new List<PartyMemberData>();

		/// <summary>
		/// Adds a member to the party, selected, in the first free slot. A member already in the
		/// party only has its type updated.
		/// </summary>
		public PartyMemberData AddPartyMember(PartyMember member, PartyMemberType memberType)
		{
			if (member == null)
			{
				return null;
			}
			PartyMemberData data = FindData(member.gameObject);
			if (data != null)
			{
				data.MemberType = memberType;
				return data;
			}
			data = new PartyMemberData(member, memberType, m_members.Count);
			data.Selected = true;
			m_members.Add(data);
			CharacterStats stats = member.GetComponent<CharacterStats>();
			if (stats != null)
			{
				stats.IsPartyMember = true;
			}
			OnActivePartyMembersChanged.Trigger(member.gameObject, true);
			OnAnySelectionChanged.Trigger();
			return data;
		}

		public void RemoveFromParty(GameObject member)
		{
			PartyMemberData data = FindData(member);
			if (data == null)
			{
				return;
			}
			m_members.Remove(data);
			for (int i = 0; i < m_members.Count; i++)
			{
				m_members[i].Slot = i;
			}
			OnActivePartyMembersChanged.Trigger(member, false);
			if (data.Selected)
			{
				OnAnySelectionChanged.Trigger();
			}
		}

		public PartyMemberData GetPartyMemberData(GameObject member)
		{
			return FindData(member);
		}

		public PartyMemberStatus GetPartyMemberStatus(GameObject member)
		{
			PartyMemberData data = FindData(member);
			return data != null ? data.MemberStatus : PartyMemberStatus.NotPartyMember;
		}

		/// <summary>
		/// Changes the status of a member. Members that can no longer be controlled are deselected.
		/// </summary>
		public void SetPartyMemberStatus(GameObject member, PartyMemberStatus status)
		{
			PartyMemberData data = FindData(member);
			if (data == null || data.MemberStatus == status)
			{
				return;
			}
			data.MemberStatus = status;
			if (status != PartyMemberStatus.Active)
			{
				DeselectPartyMember(member);
			}
		}

		public PartyMemberType GetPartyMemberType(GameObject member)
		{
			PartyMemberData data = FindData(member);
			return data != null ? data.MemberType : PartyMemberType.None;
		}

		/// <summary>
		/// Whether the object is a member of the active party, whatever its control status.
		/// </summary>
		public bool IsActivePartyMember(GameObject member)
		{
			return FindData(member) != null;
		}

		public bool IsActivePartyMember(Component member)
		{
			return member != null && IsActivePartyMember(member.gameObject);
		}

		public List<PartyMember> GetActivePartyMembers()
		{
			List<PartyMember> result = new List<PartyMember>(m_members.Count);
			for (int i = 0; i < m_members.Count; i++)
			{
				if (m_members[i].Member != null)
				{
					result.Add(m_members[i].Member);
				}
			}
			return result;
		}

		public List<PartyMember> GetActivePrimaryPartyMembers()
		{
			List<PartyMember> result = new List<PartyMember>(m_members.Count);
			for (int i = 0; i < m_members.Count; i++)
			{
				if (m_members[i].Member != null && m_members[i].MemberType == PartyMemberType.Primary)
				{
					result.Add(m_members[i].Member);
				}
			}
			return result;
		}

		/// <summary>
		/// Every member the party manager knows, whatever its status, in slot order.
		/// </summary>
		public IEnumerable<PartyMemberData> GetAllPartyMembers()
		{
			return m_members.ToArray();
		}

		public bool IsSelectedPartyMember(PartyMember member)
		{
			if (member == null)
			{
				return false;
			}
			PartyMemberData data = FindData(member.gameObject);
			return data != null && data.Selected;
		}

		public List<PartyMember> GetSelectedPartyMembers()
		{
			List<PartyMember> result = new List<PartyMember>();
			for (int i = 0; i < m_members.Count; i++)
			{
				if (m_members[i].Selected && m_members[i].Member != null)
				{
					result.Add(m_members[i].Member);
				}
			}
			return result;
		}

		/// <summary>
		/// The selected members keyed by their party slot, so the first is the highest priority.
		/// </summary>
		public SortedList GetSelectedPartyMembersInPriorityOrder()
		{
			SortedList result = new SortedList();
			for (int i = 0; i < m_members.Count; i++)
			{
				if (m_members[i].Selected && m_members[i].Member != null)
				{
					result.Add(m_members[i].Slot, m_members[i].Member);
				}
			}
			return result;
		}

		public void DeselectPartyMember(GameObject member)
		{
			PartyMemberData data = FindData(member);
			if (data != null && data.Selected)
			{
				data.Selected = false;
				OnAnySelectionChanged.Trigger();
			}
		}

		public void NotifyPartyMemberPermanentDeath(GameObject member)
		{
			OnPartyMemberPermanentDeath.Trigger(member);
		}

		/// <summary>
		/// Gives an item to the party: it goes into the player's inventory. Returns the item that
		/// could not be stored, or null when it was stored (or there was nothing to store).
		/// </summary>
		public Item PartyAddItem(Item item, GameObject source)
		{
			if (item == null)
			{
				return null;
			}
			Player player = GameState.PlayerCharacter;
			Inventory inventory = player != null ? player.Inventory : null;
			if (inventory == null && source != null)
			{
				inventory = source.GetComponent<Inventory>();
			}
			if (inventory == null)
			{
				return item;
			}
			return inventory.AddItem(item) != null ? null : item;
		}

		private PartyMemberData FindData(GameObject member)
		{
			if (member == null)
			{
				return null;
			}
			for (int i = 0; i < m_members.Count; i++)
			{
				if (m_members[i].Member != null && m_members[i].Member.gameObject == member)
				{
					return m_members[i];
				}
			}
			return null;
		}
	}
}
