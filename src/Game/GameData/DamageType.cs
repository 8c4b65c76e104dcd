namespace Game.GameData
{
	public enum DamageType
	{
		Slash,
		Crush,
		Pierce,
		/// <summary>
		/// The number of normal damage types; the values after it are special.
		/// </summary>
		Max,
		Raw,
		All,
		None,
	}
}
