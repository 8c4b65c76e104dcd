/*
 * A character's party standing: absent, active, uncontrollable, inactive or away.
 */
namespace Game.GameData
{
	public enum PartyMemberStatus
	{
		NotPartyMember,
		Active,
		ActiveNotControllable,
		Inactive,
		InactiveOnAdventure,
	}
}
