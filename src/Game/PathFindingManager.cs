using Onyx;

namespace Game
{
	/// <summary>
	/// The scene's path finding services.
	/// </summary>
	public class PathFindingManager : SingletonBehavior<PathFindingManager>
	{
		private readonly PhantomMoverManager m_phantomMoverManager = new PhantomMoverManager();

		/// <summary>
		/// Placeholders that hold a spot on the mesh for a character on its way there.
		/// </summary>
		public PhantomMoverManager PhantomMoverManager
		{
			get { return m_phantomMoverManager; }
		}
	}
}
