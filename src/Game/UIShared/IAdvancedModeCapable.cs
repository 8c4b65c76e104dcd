namespace Game.UI
{
	public interface IAdvancedModeCapable
	{
	}
}
