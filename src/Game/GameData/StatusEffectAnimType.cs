namespace Game.GameData
{
	/// <summary>
	/// The status the animator shows a character in; the value is the Status animator parameter.
	/// </summary>
	public enum StatusEffectAnimType
	{
		None,
		Fear
	}
}
