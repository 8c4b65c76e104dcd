namespace Game.UI
{
	/// <summary>
	/// The interstitial window shown between chapters and on level transitions.
	/// </summary>
	public class UIInterstitialManager : UISingletonHudWindow<UIInterstitialManager>
	{
	}
}
