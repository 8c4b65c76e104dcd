namespace Game
{
	/// <summary>
	/// What running a script does with an exception thrown by it.
	/// </summary>
	public enum ExceptionMode
	{
		Throw,
		Catch,
	}
}
