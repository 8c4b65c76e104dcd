namespace Game.UI
{
	public class UIAbilitySelectionManager : UISingletonHudWindow<UIAbilitySelectionManager>
	{
	}
}
