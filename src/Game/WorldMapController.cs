using Onyx;

namespace Game
{
	/// <summary>
	/// Runs the world map scene; it exists only while the world map is loaded.
	/// </summary>
	public class WorldMapController : SingletonBehavior<WorldMapController>
	{
	}
}
