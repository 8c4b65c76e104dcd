using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The main menu; it is hidden while a window opened from it is in front.
	/// </summary>
	public class UIMainMenuManager : SingletonBehavior<UIMainMenuManager>
	{
		public bool MenuActive = true;
	}
}
