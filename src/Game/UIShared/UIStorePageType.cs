namespace Game.UI
{
	public enum UIStorePageType
	{
	}
}
