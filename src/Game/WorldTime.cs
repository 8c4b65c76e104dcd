using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The game's clock. Game time runs with the scaled frame time, faster than real time by the
	/// settings' ratio, and jumps ahead on rests and travel; the real play time counts the real
	/// seconds played.
	/// </summary>
	public class WorldTime : SingletonBehavior<WorldTime>
	{
		public OnyxEvent<GameTimeInterval, WorldTimeJumpType> OnTimeJump = new OnyxEvent<GameTimeInterval, WorldTimeJumpType>();

		private double m_gameSeconds;

		/// <summary>
		/// The real seconds played, not counting loading.
		/// </summary>
		public float RealWorldPlayTime { get; private set; }

		public GameDateTime CurrentTime
		{
			get { return new GameDateTime((long)m_gameSeconds); }
		}

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			m_gameSeconds = WorldTimeSettings.TimeComponent.StartTime;
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();
			if (GameState.IsLoading)
			{
				return;
			}
			RealWorldPlayTime += Time.unscaledDeltaTime;
			m_gameSeconds += Time.deltaTime * WorldTimeSettings.TimeComponent.GameToRealTimeRatio;
		}

		/// <summary>
		/// Moves the clock ahead at once and tells listeners how far and why.
		/// </summary>
		public void AdvanceTime(GameTimeInterval interval, WorldTimeJumpType jumpType)
		{
			if (interval.TotalSeconds <= 0)
			{
				return;
			}
			m_gameSeconds += interval.TotalSeconds;
			OnTimeJump.Trigger(interval, jumpType);
		}
	}
}
