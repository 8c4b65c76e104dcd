using UnityEngine;

namespace Game
{
	/// <summary>
	/// The coarse network of points long paths are planned over before the navigation mesh fills
	/// in the steps between them.
	/// </summary>
	public class PathingNetwork
	{
		/// <summary>
		/// A point of the network: its place on the ground plane, its place on the navigation mesh,
		/// and whether it starts a link across the mesh.
		/// </summary>
		public class Vertex
		{
			public Vector2 Position;

			public Vector3 NavMeshPosition;

			public bool IsNavMeshLink;
		}
	}
}
