namespace Game.GameData
{
	/// <summary>
	/// A comparison between two values.
	/// </summary>
	public enum Operator
	{
		EqualTo,
		NotEqualTo,
		GreaterThan,
		GreaterThanOrEqualTo,
		LessThan,
		LessThanOrEqualTo,
	}
}
