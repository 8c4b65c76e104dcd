namespace Game.UI
{
	/// <summary>
	/// Brings up the interface's reactions to things that happen to the party, such as the notice of
	/// a new injury.
	/// </summary>
	public static class UIInteractionManager
	{
		/// <summary>
		/// Shows the injury's name as a notice over the injured character.
		/// </summary>
		public static void ReportInjury(StatusEffectInstance injury)
		{
			UIPopcornTextManager.ShowNotice(injury.GetName(), injury.Target.GetStatusEffectTargetGameObject(), 2.5f);
		}
	}
}
