namespace Game.GameData
{
	/// <summary>
	/// The moment of a status effect an effect fires at.
	/// </summary>
	public enum StatusEffectVisualEffectEvent
	{
		OnApply,
		OnStart,
		OnStop,
		OnTriggerOn,
		OnTriggerOff
	}
}
