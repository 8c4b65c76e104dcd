namespace Game
{
	/// <summary>
	/// IDs of gui strings the character creation window formats its labels with.
	/// </summary>
	public static class GuiString
	{
		public const int SUBCLASS_CLASS_TEXT = 3506;
	}
}
