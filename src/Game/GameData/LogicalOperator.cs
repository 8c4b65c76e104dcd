namespace Game.GameData
{
	/// <summary>
	/// How a list of keywords is matched: all of them, any of them, or none of them.
	/// </summary>
	public enum LogicalOperator
	{
		And,
		Or,
		Not,
	}
}
