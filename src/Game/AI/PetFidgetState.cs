/*
 * Plays the fidget animation type and variation configured on the state's AIPetFidgetComponent,
 * and ticks the TimerParams in params each update. The state itself never finishes on that timer.
 */
using Game.GameData;

namespace Game.AI
{
	public class PetFidgetState : PlayAnimationState
	{
		private TimerParams m_idleTimer;

		private AIPetFidgetComponent m_petFidgetComponent;

		public PetFidgetState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.m_idleTimer = null;
			this.m_petFidgetComponent = null;
		}

		protected override Game.GameData.AnimationType GetAnimationType()
		{
			return this.m_petFidgetComponent.AnimationType;
		}

		protected override int GetVariation()
		{
			return this.m_petFidgetComponent.Variation;
		}

		public override void OnFirstUpdate()
		{
			this.m_idleTimer = this.m_params as TimerParams;
			// Both are read before the base call, so GetAnimationType and GetVariation have the
			// component if the base asks for them.
			this.m_petFidgetComponent = this.m_aiStateData.Component as AIPetFidgetComponent;

			base.OnFirstUpdate();
		}

		public override void Update()
		{
			base.Update();
			if (this.m_idleTimer != null)
			{
				this.m_idleTimer.UpdateTimer();
			}
		}
	}
}
