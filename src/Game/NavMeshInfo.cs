namespace Game
{
	/// <summary>
	/// What is known about the navigation mesh beyond its surface.
	/// </summary>
	public class NavMeshInfo
	{
		/// <summary>
		/// A link between two separate parts of the mesh that a path crosses by jumping.
		/// </summary>
		public class OffMeshLinkInfo
		{
		}
	}
}
