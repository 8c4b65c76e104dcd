using System;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The player's input as the game reads it: which mapped controls are held, and where the mouse
	/// points. This build has no input device, so no control is held, the pointer stays where the
	/// engine last put it, and the world point under it is the world origin. The scene's instance
	/// asks its listeners to handle input once a frame.
	/// </summary>
	public class GameInput : SingletonBehavior<GameInput>
	{
		public event Action OnHandleInput;

		/// <summary>
		/// The mouse position on the screen, in pixels.
		/// </summary>
		public static Vector3 MousePosition
		{
			get { return Input.mousePosition; }
		}

		public static Vector3 WorldMousePosition
		{
			get { return Vector3.zero; }
		}

		public static bool GetControl(MappedControl control)
		{
			return false;
		}

		/// <summary>
		/// Whether the control was released this frame; handle marks the release as used.
		/// </summary>
		public static bool GetControlUp(MappedControl control, bool handle)
		{
			return false;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (OnHandleInput != null)
			{
				OnHandleInput();
			}
		}
	}
}
