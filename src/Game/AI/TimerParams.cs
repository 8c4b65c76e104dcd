using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// Params that time their behavior: Timer counts up each UpdateTimer call, and it is time once
	/// Timer reaches Duration. Also used on its own as a repeating timer.
	/// </summary>
	public class TimerParams : Onyx.AIParams
	{
		public float Timer;

		public float Duration;

		public override void Reset()
		{
			base.Reset();
			Timer = 0.0f;
			Duration = 0.0f;
		}

		public void UpdateTimer()
		{
			Timer += Time.deltaTime;
		}

		public void ResetTimer()
		{
			Timer = 0.0f;
		}

		public bool IsTime()
		{
			return Timer >= Duration;
		}

		public override string GetDebugText()
		{
			return "Timer - " + Timer.ToString("F2") + " / " + Duration.ToString("F2");
		}
	}
}
