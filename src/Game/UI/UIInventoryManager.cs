namespace Game.UI
{
	/// <summary>
	/// The inventory window.
	/// </summary>
	public class UIInventoryManager : UISingletonHudWindow<UIInventoryManager>
	{
	}
}
