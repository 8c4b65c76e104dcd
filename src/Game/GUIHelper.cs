/*
 * Draws debug shapes in the world with Unity's Debug.DrawLine: arrows, circles, cones and cone
 * bands, all laid flat on the horizontal plane. Circles and cones share DrawArc, which walks a
 * fixed number of segments from one edge of the angle to the other around the flattened forward
 * direction.
 */
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Debug drawing in the world: arrows, circles, targeting cones and labels. Drawing goes to the
	/// engine's debug lines, which this build does not show.
	/// </summary>
	public static class GUIHelper
	{
		private const int CircleSegments = 24;

		public static void DrawArrow(Vector3 from, Vector3 to, Color color)
		{
			UnityEngine.Debug.DrawLine(from, to, color);
			Vector3 back = from - to;
			// Zeroing y keeps the arrowhead horizontal, so an arrow that points straight up or
			// down has no back vector and gets no head.
			back.y = 0f;
			if (back.sqrMagnitude > 0f)
			{
				// The barbs are half the arrow's flat length, capped at 0.25: an arrow 0.3 long
				// gets 0.15 barbs, and one 2 long gets 0.25.
				back = back.normalized * Mathf.Min(0.25f, back.magnitude * 0.5f);
				// Turning the back vector by plus and minus 30 degrees about the up axis gives the
				// two barbs.
				UnityEngine.Debug.DrawLine(to, to + Quaternion.AngleAxis(30f, Vector3.up) * back, color);
				UnityEngine.Debug.DrawLine(to, to + Quaternion.AngleAxis(-30f, Vector3.up) * back, color);
			}
		}

		public static void DrawCircle(Vector3 center, float radius, Color color)
		{
			// A 360 degree arc running from -180 to 180 closes the ring; the forward direction
			// only sets where the ring starts.
			DrawArc(center, Vector3.forward, radius, 360f, color);
		}

		/// <summary>
		/// Labels are not drawn; the screen offset only stacks labels at one spot.
		/// </summary>
		public static void DrawLabel(Vector3 position, string text, Color color, int screenOffsetY = 0)
		{
		}

		public static void DrawTargetingCone(Vector3 position, Vector3 forward, float radius, float angle, Color color)
		{
			DrawArc(position, forward, radius, angle, color);
			Vector3 flatForward = new Vector3(forward.x, 0f, forward.z).normalized;
			// The edge lines sit at half the angle on each side, meeting the ends of the arc.
			UnityEngine.Debug.DrawLine(position, position + Quaternion.AngleAxis(angle * 0.5f, Vector3.up) * flatForward * radius, color);
			UnityEngine.Debug.DrawLine(position, position + Quaternion.AngleAxis(-angle * 0.5f, Vector3.up) * flatForward * radius, color);
		}

		public static void DrawTargetingConeOuter(Vector3 position, Vector3 forward, float innerRadius, float outerRadius, float angle, Color color)
		{
			DrawArc(position, forward, outerRadius, angle, color);
			Vector3 flatForward = new Vector3(forward.x, 0f, forward.z).normalized;
			// The edges run from the inner radius to the outer one, so the shape is a band; only
			// the outer arc is drawn.
			foreach (float side in new[] { angle * 0.5f, -angle * 0.5f })
			{
				Vector3 edge = Quaternion.AngleAxis(side, Vector3.up) * flatForward;
				UnityEngine.Debug.DrawLine(position + edge * innerRadius, position + edge * outerRadius, color);
			}
		}

		private static void DrawArc(Vector3 center, Vector3 forward, float radius, float angle, Color color)
		{
			Vector3 flatForward = new Vector3(forward.x, 0f, forward.z);
			// A forward direction with no horizontal part falls back to world forward, so the arc
			// still has a direction.
			flatForward = flatForward.sqrMagnitude > 0f ? flatForward.normalized : Vector3.forward;
			// With 24 segments, a full circle steps 15 degrees at a time and a 90 degree cone
			// steps 3.75 degrees.
			float step = angle / CircleSegments;
			Vector3 previous = center + Quaternion.AngleAxis(-angle * 0.5f, Vector3.up) * flatForward * radius;
			for (int i = 1; i <= CircleSegments; ++i)
			{
				Vector3 next = center + Quaternion.AngleAxis(-angle * 0.5f + step * i, Vector3.up) * flatForward * radius;
				UnityEngine.Debug.DrawLine(previous, next, color);
				previous = next;
			}
		}
	}
}
