namespace Game.GameData
{
	/// <summary>
	/// Which side of an attack an effect is fired on.
	/// </summary>
	public enum EffectAttachObject
	{
		Caster,
		Target
	}
}
