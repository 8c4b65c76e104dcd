/*
 * Three unlock styles; Unlock comes first, so it is the default zero value.
 */
namespace Game.GameData
{
	public enum ProgressionUnlockStyle
	{
		Unlock,
		ReUnlock,
		AutoGrant,
	}
}
