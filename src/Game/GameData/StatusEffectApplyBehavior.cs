namespace Game.GameData
{
	/// <summary>
	/// What happens when an effect is applied to a target that already has a similar one.
	/// </summary>
	public enum StatusEffectApplyBehavior
	{
		ApplyNew,
		RemoveExistingIfAlreadyApplied,
		UseLongerDurationIfAlreadyApplied,
		AddDurationIfAlreadyApplied,
		StackIfAlreadyApplied,
		StackWithAllSimilarDataEffects,
	}
}
