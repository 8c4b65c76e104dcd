using Onyx;

namespace Game
{
	/// <summary>
	/// The world map of the current region; whether the party can board its ship from it.
	/// </summary>
	public class WorldMap : SingletonBehavior<WorldMap>
	{
		public bool EmbarkEnabled;
	}
}
