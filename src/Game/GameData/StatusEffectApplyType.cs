namespace Game.GameData
{
	/// <summary>
	/// When an effect applies its value: once when applied, on each interval tick, spread over its
	/// duration, or once when it ends.
	/// </summary>
	public enum StatusEffectApplyType
	{
		Immediate,
		ApplyOnTick,
		ApplyOverTime,
		ApplyAtEnd,
	}
}
