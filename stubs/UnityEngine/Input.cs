// Stand-in for the engine's UnityEngine.Input: there is no input device, so the pointer stays where it was last put and a
// key stays as it was last pressed or released. The setter of mousePosition and SetKey are the stand-in's own entries for
// the host and tests to move the pointer and press keys, not engine API.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly HashSet<KeyCode> s_heldKeys = new HashSet<KeyCode>();
		private static readonly Dictionary<KeyCode, int> s_releaseFrames = new Dictionary<KeyCode, int>();

		/// <summary>
		/// The pointer's position on the screen, in pixels from the bottom left corner.
		/// </summary>
		public static Vector3 mousePosition { get; set; }

		public static bool GetKey(KeyCode key)
		{
			return s_heldKeys.Contains(key);
		}

		/// <summary>
		/// True during the frame after the key was released.
		/// </summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return s_releaseFrames.TryGetValue(key, out int frame) && frame == Time.frameCount;
		}

		public static void SetKey(KeyCode key, bool pressed)
		{
			if (pressed)
			{
				s_heldKeys.Add(key);
			}
			else if (s_heldKeys.Remove(key))
			{
				s_releaseFrames[key] = Time.frameCount + 1;
			}
		}

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			s_heldKeys.Clear();
			s_releaseFrames.Clear();
		}
	}
}
