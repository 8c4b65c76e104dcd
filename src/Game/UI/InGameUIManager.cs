using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The in-game interface as a whole: the camera it is drawn with, and whether the mouse is over
	/// it.
	/// </summary>
	public static class InGameUIManager
	{
		/// <summary>
		/// The interface camera; without one, the main camera.
		/// </summary>
		public static Camera NGUICamera
		{
			get
			{
				Camera camera = UICamera.mainCamera;
				return camera != null ? camera : Camera.main;
			}
		}

		/// <summary>
		/// Whether the pointer is over a widget of the interface: the widget kit's hovered object.
		/// </summary>
		public static bool MouseOverUI
		{
			get { return UICamera.hoveredObject != null; }
		}
	}
}
