namespace Game.GameData
{
	/// <summary>
	/// A sound of the interface.
	/// </summary>
	public enum UIAudioEventType
	{
		None,
		ActionInterrupted,
		LevelUp
	}
}
