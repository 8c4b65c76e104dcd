namespace Game
{
	/// <summary>
	/// IDs of gui strings the interface uses.
	/// </summary>
	public static class GuiStrings
	{
		public const int INTERFACE_TIME = 2089;
		public const int INTERFACE_DATE_INLINE = 2090;
		public const int ABILITY_IN_GRIMOIRE = 2913;
		public const int ABILITY_UPGRADED = 2914;
	}
}
