using System;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// What the party manager knows of one member: its slot, type, status and selection, and the
	/// name, gender and portraits the party windows show.
	/// </summary>
	public class PartyMemberData
	{
		public PartyMember Member;
		public PartyMemberType MemberType;
		public PartyMemberStatus MemberStatus = PartyMemberStatus.Active;
		public int Slot;
		public bool Selected;

		public PartyMemberData(PartyMember member, PartyMemberType memberType, int slot)
		{
			Member = member;
			MemberType = memberType;
			Slot = slot;
		}

		public string Name
		{
			get
			{
				CharacterStats stats = Stats;
				return stats != null ? stats.GetName(stats.Gender) : string.Empty;
			}
		}

		public Gender Gender
		{
			get
			{
				CharacterStats stats = Stats;
				return stats != null ? stats.Gender : Gender.Neuter;
			}
		}

		public bool IsPlayer
		{
			get { return Member != null && Member.GetComponent<Player>() != null; }
		}

		/// <summary>
		/// The ID the member's object is saved under; empty without one.
		/// </summary>
		public Guid PartyMemberReferenceGuid
		{
			get
			{
				InstanceID id = Member != null ? Member.GetComponent<InstanceID>() : null;
				return id != null ? id.GetUniqueID() : Guid.Empty;
			}
		}

		public Texture SmallPortrait
		{
			get { return GetPortrait(Portrait.Style.Small); }
		}

		public Texture LargePortrait
		{
			get { return GetPortrait(Portrait.Style.Large); }
		}

		private CharacterStats Stats
		{
			get { return Member != null ? Member.GetComponent<CharacterStats>() : null; }
		}

		private Texture GetPortrait(Portrait.Style style)
		{
			Portrait portrait = Member != null ? Member.GetComponent<Portrait>() : null;
			return portrait != null ? portrait.GetTexture(style) : null;
		}
	}
}
