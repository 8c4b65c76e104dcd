// Stand-in for the engine's UnityEngine.Gizmos: editor drawing; it keeps its colour and matrix and draws nothing.
// DrawnLines (not engine API) keeps the lines asked for, in order, until it is cleared.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Gizmos
	{
		public static readonly List<KeyValuePair<Vector3, Vector3>> DrawnLines = new List<KeyValuePair<Vector3, Vector3>>();

		public static Color color { get; set; } = Color.white;

		public static Matrix4x4 matrix { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
			DrawnLines.Add(new KeyValuePair<Vector3, Vector3>(from, to));
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}
}
