namespace Game.UI
{
	public class UICharacterClassSubclassPopulator : UIPopulator
	{
	}
}
