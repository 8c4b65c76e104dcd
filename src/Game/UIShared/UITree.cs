namespace Game.UI
{
	public class UITree : UIPopulator
	{
	}
}
