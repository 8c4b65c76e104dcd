namespace Game
{
	/// <summary>
	/// The reasons an ability may not be ready; GenericAbility.NotReadyMask turns one into its bit.
	/// </summary>
	public enum NotReadyValue
	{
		Disabled,
		InvalidLevel,
		AtMaxPer,
		OnlyInCombat,
	}
}
