/*
 * Plays the ground-impact reaction and finishes the state once the TimerParams given as params
 * reports that its time is up. The reaction loops while the character should stay down, and Clear
 * switches it to play once.
 */
using Game.GameData;

namespace Game.AI
{
	public class GroundImpactState : PlayReactionState
	{
		private TimerParams m_timerParams;

		private bool m_stayDownForTimer;

		public GroundImpactState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.m_timerParams = null;
			// Starts true, so GetPlayOnce returns false until Clear is called.
			this.m_stayDownForTimer = true;
		}

		protected override Game.GameData.ReactionType GetReactionType()
		{
			return Game.GameData.ReactionType.GroundImpact;
		}

		protected override bool GetPlayOnce()
		{
			return !this.m_stayDownForTimer;
		}

		public override void OnFirstUpdate()
		{
			this.m_timerParams = this.m_params as TimerParams;
			base.OnFirstUpdate();
		}

		public override void Update()
		{
			this.m_timerParams.UpdateTimer();
			if (this.m_timerParams.IsTime())
			{
				this.m_isStateFinished = true;
			}

			base.Update();
		}

		public void Clear()
		{
			this.m_stayDownForTimer = false;
		}
	}
}
