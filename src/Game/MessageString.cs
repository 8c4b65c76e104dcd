namespace Game
{
	/// <summary>
	/// IDs of the GUI string table used in combat messages.
	/// </summary>
	public enum MessageString
	{
		DamageIsImmune = 9110,
	}
}
