namespace Game.UI
{
	/// <summary>
	/// An atlas that is filled at run time with the icons asked for.
	/// </summary>
	public enum DynamicAtlasType
	{
		ItemIcons,
		SpellAbilityIcons
	}
}
