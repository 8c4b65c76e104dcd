namespace Game.UI
{
	public enum ItemFilter
	{
	}
}
