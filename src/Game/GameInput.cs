using UnityEngine;

namespace Game
{
	/// <summary>
	/// The player's input as the game reads it: which mapped controls are held, and where the mouse
	/// points in the world. This build has no input device, so no control is held and the mouse
	/// stays at the world origin.
	/// </summary>
	public static class GameInput
	{
		public static Vector3 WorldMousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetControl(MappedControl control)
		{
			return false;
		}
	}
}
