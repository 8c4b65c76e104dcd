namespace Game.UI
{
	public class UIColorListPopulator : UIPopulator
	{
	}
}
