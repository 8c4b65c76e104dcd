using UnityEngine;

namespace Game
{
	/// <summary>
	/// Camera settings kept in step between the game camera and the views that follow it. A zoom
	/// level of 1 is the default zoom.
	/// </summary>
	public class CameraSyncSettings
	{
		public const float MinZoomLevel = 0.25f;
		public const float MaxZoomLevel = 2f;

		private float m_zoomLevel = 1f;

		public float GetZoomLevel()
		{
			return m_zoomLevel;
		}

		/// <summary>
		/// Smooth only changes how the view eases to the new level; the level is taken at once.
		/// </summary>
		public void SetZoomLevel(float zoomLevel, bool smooth = true)
		{
			m_zoomLevel = Mathf.Clamp(zoomLevel, MinZoomLevel, MaxZoomLevel);
		}
	}
}
