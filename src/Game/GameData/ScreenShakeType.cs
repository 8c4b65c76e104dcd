namespace Game.GameData
{
	/// <summary>
	/// Strength steps of a screen shake; animation events pass them as 0 through 6.
	/// </summary>
	public enum ScreenShakeType
	{
		None,
		Tiny,
		Small,
		Medium,
		Large,
		Huge,
		Catastrophic
	}
}
