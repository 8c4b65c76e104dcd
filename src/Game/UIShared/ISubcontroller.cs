namespace Game.UI
{
	public interface ISubcontroller
	{
	}
}
