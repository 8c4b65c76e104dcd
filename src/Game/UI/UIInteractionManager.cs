namespace Game.UI
{
	/// <summary>
	/// Brings up the interface's reactions to things that happen to the party, such as the notice of
	/// a new injury. This build shows no interface.
	/// </summary>
	public static class UIInteractionManager
	{
		public static void ReportInjury(StatusEffectInstance injury)
		{
		}
	}
}
