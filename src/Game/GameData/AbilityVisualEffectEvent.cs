namespace Game.GameData
{
	/// <summary>
	/// The moment of an ability an effect fires at.
	/// </summary>
	public enum AbilityVisualEffectEvent
	{
		None,
		OnStart,
		OnLaunch,
		OnHit
	}
}
