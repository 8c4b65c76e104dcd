using Game.GameData;

namespace Game
{
	/// <summary>
	/// What the party manager knows of one member: its slot, type, status and selection.
	/// </summary>
	public class PartyMemberData
	{
		public PartyMember Member;
		public PartyMemberType MemberType;
		public PartyMemberStatus Status = PartyMemberStatus.Active;
		public int Slot;
		public bool Selected;

		public PartyMemberData(PartyMember member, PartyMemberType memberType, int slot)
		{
			Member = member;
			MemberType = memberType;
			Slot = slot;
		}
	}
}
