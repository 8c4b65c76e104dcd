using UnityEngine;

namespace Game
{
	/// <summary>
	/// The mouse cursor in the world: what it points at, and the cursor the game wants shown. This
	/// build has no mouse, so the cursor points at nothing, at the world origin.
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
			get { return Vector3.zero; }
		}
	}
}
