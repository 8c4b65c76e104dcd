using UnityEngine;

namespace Game
{
	/// <summary>
	/// The mouse cursor in the world: what it points at, and the cursor the game wants shown. The
	/// point it picks is the ground under the mouse; the character under it is the one whose
	/// selection circle holds that point.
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
			get
			{
				Vector3 pick = WorldPickPosition;
				foreach (Faction faction in Faction.ActiveFactions)
				{
					SelectionCircle circle = faction.SelectionCircle;
					if (circle != null && Onyx.Math.Distance2D(circle.transform.position, pick) <= circle.Radius)
					{
						return faction.gameObject;
					}
				}
				return null;
			}
		}

		public static Vector3 WorldPickPosition
		{
			get { return GameInput.WorldMousePosition; }
		}
	}
}
