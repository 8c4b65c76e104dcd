/*
 * How an affliction's grade shifts; the last value combines both shifts.
 */
namespace Game.GameData
{
	public enum AfflictionModifier
	{
		None,
		DowngradeOnGraze,
		UpgradeOnCrit,
		UpgradeOnCritAndDowngradeOnGraze,
	}
}
