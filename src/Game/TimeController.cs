using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Sets the game's time scale each frame: stopped while the player pauses, the override
	/// while one is set (a slow-motion kill camera), otherwise the chosen game speed.
	/// </summary>
	public class TimeController : SingletonBehavior<TimeController>
	{
		/// <summary>
		/// The game speed when neither paused nor overridden.
		/// </summary>
		public float NormalTime = 1f;

		/// <summary>
		/// A time scale that replaces the normal one while it is 0 or more; -1 for none.
		/// </summary>
		public float OverrideTime = -1f;

		/// <summary>
		/// The slowest and fastest game speeds the player can pick.
		/// </summary>
		public float SlowTime = 0.5f;

		public float FastTime = 2f;

		/// <summary>
		/// Raised with each instance as it wakes.
		/// </summary>
		public static readonly OnyxEvent<TimeController> OnInstanceFound = new OnyxEvent<TimeController>();

		public bool IsPlayerPaused { get; set; }

		/// <summary>
		/// The length of the last frame in real time, whatever the time scale.
		/// </summary>
		public static float UnscaledDeltaTime
		{
			get { return Time.unscaledDeltaTime; }
		}

		public float TimeScale
		{
			get
			{
				if (IsPlayerPaused)
				{
					return 0f;
				}
				return OverrideTime >= 0f ? OverrideTime : NormalTime;
			}
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			Time.timeScale = TimeScale;
			OnInstanceFound.Trigger(this);
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			Time.timeScale = TimeScale;
		}
	}
}
