using Onyx;

namespace Game.UI
{
	/// <summary>
	/// What the main menu's buttons start: the new game's introduction, in full or skipped.
	/// </summary>
	public static class UIMainMenuClickHandler
	{
		/// <summary>
		/// Raised with whether the introduction is skipped.
		/// </summary>
		public static readonly OnyxEvent<bool> OnStartIntro = new OnyxEvent<bool>();

		public static void StartIntro()
		{
			OnStartIntro.Trigger(false);
		}

		public static void StartIntroShortcut()
		{
			OnStartIntro.Trigger(true);
		}
	}
}
