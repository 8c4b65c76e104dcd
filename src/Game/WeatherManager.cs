using Onyx;

namespace Game
{
	/// <summary>
	/// The weather of the current area; in treacherous weather townsfolk seek cover.
	/// </summary>
	public class WeatherManager : SingletonBehavior<WeatherManager>
	{
		public bool IsCurrentConditionTreacherous { get; set; }
	}
}
