namespace Game.GameData
{
	/// <summary>
	/// Overrides whether effects of an ability stack; by default only passive abilities' effects do.
	/// </summary>
	public enum EffectStackingOverride
	{
		Default,
		Always,
		Never,
	}
}
