using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The player's input as the game reads it: which mapped controls are held, and where the mouse
	/// points. Each control is read from the key it is mapped to, and the world point under the mouse
	/// is where the pointer, cast through the main camera, meets the ground. The scene's instance asks
	/// its listeners to handle input once a frame.
	/// </summary>
	public class GameInput : SingletonBehavior<GameInput>
	{
		private static readonly Dictionary<MappedControl, KeyCode> s_keys = new Dictionary<MappedControl, KeyCode>
		{
			{ MappedControl.MOUSE_CAMERA_LOOKAHEAD, KeyCode.Mouse2 },
			{ MappedControl.COMBAT_SPEED_UP, KeyCode.KeypadPlus },
			{ MappedControl.COMBAT_SPEED_DOWN, KeyCode.KeypadMinus }
		};

		private static readonly HashSet<MappedControl> s_handledControls = new HashSet<MappedControl>();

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
			get
			{
				Camera camera = Camera.main;
				Vector3 origin = camera.ScreenToWorldPoint(new Vector3(MousePosition.x, MousePosition.y, 0f));
				var ray = new Ray(origin, camera.ScreenToWorldPoint(new Vector3(MousePosition.x, MousePosition.y, 1f)) - origin);
				float enter;
				new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter);
				return ray.origin + ray.direction * enter;
			}
		}

		public static bool GetControl(MappedControl control)
		{
			return Input.GetKey(s_keys[control]);
		}

		/// <summary>
		/// Whether the control was released this frame; handle marks the release as used.
		/// </summary>
		public static bool GetControlUp(MappedControl control, bool handle)
		{
			if (!Input.GetKeyUp(s_keys[control]) || s_handledControls.Contains(control))
			{
				return false;
			}
			if (handle)
			{
				s_handledControls.Add(control);
			}
			return true;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			s_handledControls.Clear();
			if (OnHandleInput != null)
			{
				OnHandleInput();
			}
		}
	}
}
