/*
 * The kinds of duration a status effect can be authored with.
 */
namespace Game.GameData
{
	public enum StatusEffectDurationType
	{
		Timed,
		UseDurationTime,
		Infinite,
		Instant,
		Expires,
		OneHitUse,
		Supplemental,
	}
}
