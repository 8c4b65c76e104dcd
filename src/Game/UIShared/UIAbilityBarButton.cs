namespace Game.UI
{
	public class UIAbilityBarButton : UIParentSelectorListener<CharacterStats>
	{
	}
}
