namespace Game.UI
{
	public class UIParentSelectorListenerPopulator<T> : UIPopulator
	{
	}
}
