namespace Game.UI
{
	/// <summary>
	/// The interstitial window shown between chapters and on level transitions.
	/// </summary>
	public class UIInterstitialManager : UISingletonHudWindow<UIInterstitialManager>
	{
		private bool m_windowActive;

		public bool WindowActive()
		{
			return m_windowActive;
		}
	}
}
