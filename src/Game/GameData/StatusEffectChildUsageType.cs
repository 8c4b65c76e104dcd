namespace Game.GameData
{
	/// <summary>
	/// How an effect uses the effects in its status effect list.
	/// </summary>
	public enum StatusEffectChildUsageType
	{
		None,
		Child,
		Transfer,
		TriggeredChild,
		Hidden,
	}
}
