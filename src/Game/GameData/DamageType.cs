namespace Game.GameData
{
	public enum DamageType
	{
		Slash,
		Crush,
		Pierce,
		Burn,
		Freeze,
		Shock,
		Corrode,
		/// <summary>
		/// The number of normal damage types; the values after it are special.
		/// </summary>
		Max,
		Raw,
		All,
		None,
	}
}
