namespace Game.GameData
{
	/// <summary>
	/// The moment of an attack an effect fires at.
	/// </summary>
	public enum AttackVisualEffectEvent
	{
		OnStart,
		OnLaunch,
		OnHit,
		OnMiss,
		OnDisengage,
		OnImpactPreDelay,
		OnImpact,
		OnAnimEvent
	}
}
