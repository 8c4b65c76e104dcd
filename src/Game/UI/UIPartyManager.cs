using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The party management window: the active party in one column and the members waiting at the
	/// inn in the other. Moves are kept as pending until the window is accepted.
	/// </summary>
	public class UIPartyManager : UISingletonHudWindow<UIPartyManager>
	{
		public UIPartyManagementParty Party;

		public UIPartyManagementRoster Roster;

		[SerializeField]
		private UIMultiSpriteImageButton m_acceptButton;

		private readonly List<PartyMemberData> m_pendingToBench = new List<PartyMemberData>();
		private readonly List<PartyMemberData> m_pendingToParty = new List<PartyMemberData>();
		private readonly List<PartyMemberData> m_selected = new List<PartyMemberData>();

		/// <summary>
		/// Party members to be sent to the inn when the window is accepted.
		/// </summary>
		public List<PartyMemberData> PendingToBench
		{
			get { return m_pendingToBench; }
		}

		/// <summary>
		/// Members at the inn to join the party when the window is accepted.
		/// </summary>
		public List<PartyMemberData> PendingToParty
		{
			get { return m_pendingToParty; }
		}

		/// <summary>
		/// The member hovered last; null when none is.
		/// </summary>
		public PartyMemberData SelectedCharacter
		{
			get { return m_selected.Count > 0 ? m_selected[m_selected.Count - 1] : null; }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (m_acceptButton)
			{
				m_acceptButton.onClick += OnAcceptClick;
			}
		}

		protected override void Show()
		{
			base.Show();
			m_pendingToBench.Clear();
			m_pendingToParty.Clear();
			Window.SetActive(true);
			Reload();
		}

		public IEnumerable<PartyMemberData> GetActivePrimaryPartyMembers()
		{
			var result = new List<PartyMemberData>();
			foreach (PartyMemberData member in PartyManager.Instance.GetAllPartyMembers())
			{
				if (member.MemberType == PartyMemberType.Primary && IsActiveStatus(member.MemberStatus))
				{
					result.Add(member);
				}
			}
			return result;
		}

		public IList<PartyMemberData> GetPartyMembersOfInactiveStatus()
		{
			var result = new List<PartyMemberData>();
			foreach (PartyMemberData member in PartyManager.Instance.GetAllPartyMembers())
			{
				if (!IsActiveStatus(member.MemberStatus))
				{
					result.Add(member);
				}
			}
			return result;
		}

		/// <summary>
		/// Moves the member towards the party: a pending bench is undone, a member at the inn is
		/// set to join.
		/// </summary>
		public void PartyCharacter(PartyMemberData member)
		{
			if (!m_pendingToBench.Remove(member) && !m_pendingToParty.Contains(member))
			{
				m_pendingToParty.Add(member);
			}
		}

		/// <summary>
		/// Moves the member towards the inn: a pending join is undone, a party member is set to
		/// leave.
		/// </summary>
		public void BenchCharacter(PartyMemberData member)
		{
			if (!m_pendingToParty.Remove(member) && !m_pendingToBench.Contains(member))
			{
				m_pendingToBench.Add(member);
			}
		}

		public void SelectCharacter(PartyMemberData member)
		{
			if (member != null && !m_selected.Contains(member))
			{
				m_selected.Add(member);
			}
			RefreshSelection();
		}

		public void DeselectCharacter(PartyMemberData member)
		{
			m_selected.Remove(member);
			RefreshSelection();
		}

		public void Reload()
		{
			if (Party)
			{
				Party.Reload();
			}
			if (Roster)
			{
				Roster.Reload();
			}
		}

		/// <summary>
		/// Applies the pending moves to the party and closes.
		/// </summary>
		public void ApplyChanges()
		{
			foreach (PartyMemberData member in m_pendingToBench)
			{
				PartyManager.Instance.SetPartyMemberStatus(member.Member.gameObject, PartyMemberStatus.Inactive);
			}
			foreach (PartyMemberData member in m_pendingToParty)
			{
				PartyManager.Instance.SetPartyMemberStatus(member.Member.gameObject, PartyMemberStatus.Active);
			}
			m_pendingToBench.Clear();
			m_pendingToParty.Clear();
			HideWindow();
		}

		private void RefreshSelection()
		{
			PartyMemberData selected = SelectedCharacter;
			foreach (UIPartyManagementIcon icon in GetComponentsInChildren<UIPartyManagementIcon>())
			{
				icon.Select(selected);
			}
		}

		private void OnAcceptClick(GameObject sender)
		{
			ApplyChanges();
		}

		private static bool IsActiveStatus(PartyMemberStatus status)
		{
			return status == PartyMemberStatus.Active || status == PartyMemberStatus.ActiveNotControllable;
		}
	}
}
