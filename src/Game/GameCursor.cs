using UnityEngine;

namespace Game
{
	/// <summary>
	/// The mouse cursor in the world: what it points at, and the cursor the game wants shown. No
	/// character is picked under the cursor here; the point it picks is the ground under the mouse.
	/// </summary>
	public static class GameCursor
	{
		public enum CursorType
		{
			Normal,
			Attack,
			AttackAdvantage
		}

		/// <summary>
		/// What a click in the world does: the ordinary command, or an ability being aimed.
		/// </summary>
		public enum InputMode
		{
			None,
			Empowering,
			EmpoweredCasting
		}

		public static CursorType DesiredCursor { get; set; }

		public static InputMode CurrentMode { get; set; }

		public static GameObject CharacterUnderCursor
		{
			get { return null; }
		}

		public static Vector3 WorldPickPosition
		{
			get { return GameInput.WorldMousePosition; }
		}
	}
}
