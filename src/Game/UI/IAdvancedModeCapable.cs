namespace Game.UI
{
	/// <summary>
	/// A window that can show the advanced form of its content, with every detail.
	/// </summary>
	public interface IAdvancedModeCapable
	{
		bool IsAdvancedMode { get; }
	}
}
