/*
 * Plays the knockdown reaction, which loops until Clear is called, and finishes once the
 * TimerParams given as params reports its time. Clear also turns off looping on the animation
 * controller.
 */
using Game.GameData;

namespace Game.AI
{
	public class KnockedDownState : PlayReactionState
	{
		private bool m_stayDownForTimer;

		public KnockedDownState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.m_stayDownForTimer = true;
		}

		protected override Game.GameData.ReactionType GetReactionType()
		{
			return Game.GameData.ReactionType.Knockdown;
		}

		protected override bool GetPlayOnce()
		{
			return !this.m_stayDownForTimer;
		}

		public override void Update()
		{
			// Update expects TimerParams as params and ticks the timer before the reaction update.
			TimerParams timerParam = this.m_params as TimerParams;
			timerParam.UpdateTimer();

			if (timerParam.IsTime())
			{
				this.m_isStateFinished = true;
			}

			base.Update();
		}

		public void Clear()
		{
			this.m_stayDownForTimer = false;
			// Relies on m_animController having been set by the base class before Clear is called.
			this.m_animController.Loop = false;
		}
	}
}
