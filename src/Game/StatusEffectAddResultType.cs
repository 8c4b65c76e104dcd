/*
 * Outcomes that an attempt to add a status effect can have.
 */
namespace Game
{
	public enum StatusEffectAddResultType
	{
		Invalid,
		Success,
		Merged,
		Stacked,
		StackTooHigh,
		ResistedCompletely,
		CancelledOut,
		FailedRequirement,
	}
}
