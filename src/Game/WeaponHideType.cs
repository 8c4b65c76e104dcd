namespace Game
{
	/// <summary>
	/// Which of a character's weapons an animation hides.
	/// </summary>
	public enum WeaponHideType
	{
		None,
		Primary,
		Secondary,
		All,
	}
}
