/*
 * The kind of party member: none, primary, animal companion or summoned.
 */
namespace Game.GameData
{
	public enum PartyMemberType
	{
		None,
		Primary,
		AnimalCompanion,
		Summoned,
	}
}
