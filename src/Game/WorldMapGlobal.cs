using Onyx;

namespace Game
{
	/// <summary>
	/// Settings of the world map scene.
	/// </summary>
	public class WorldMapGlobal : SingletonBehavior<WorldMapGlobal>
	{
		/// <summary>
		/// Whether the camera follows the party marker on the world map.
		/// </summary>
		public bool FollowCam = true;
	}
}
