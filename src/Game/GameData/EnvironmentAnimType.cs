namespace Game.GameData
{
	/// <summary>
	/// The environment the animator shows a character in; the value is the Environment animator parameter.
	/// </summary>
	public enum EnvironmentAnimType
	{
		None
	}
}
