namespace Game
{
	/// <summary>
	/// A player control that the key bindings map to keys and buttons.
	/// </summary>
	public enum MappedControl
	{
		MOUSE_CAMERA_LOOKAHEAD,
		COMBAT_SPEED_UP,
		COMBAT_SPEED_DOWN
	}
}
