/*
 * The movement modes a character can use: walk, run or stealth.
 */
namespace Game.GameData
{
	public enum MovementType
	{
		Walk,
		Run,
		Stealth,
	}
}
