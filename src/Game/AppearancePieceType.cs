namespace Game
{
	/// <summary>
	/// The separately chosen parts of a character's body.
	/// </summary>
	public enum AppearancePieceType
	{
		None,
		Head,
		Hair,
		FacialHair,
	}
}
