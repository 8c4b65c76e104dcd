/*
 * Idles a pet for a random time. OnEnter writes a duration between 2 and 10 into the TimerParams
 * params, the first update stops and disables the mover and clears reactions, animation types and
 * the current animation, and each update ticks the timer. The state sets no finish flag itself.
 */
using Game.GameData;
using System;
using UnityEngine;

namespace Game.AI
{
	public class PetIdleState : IdleState
	{
		private TimerParams m_idleTimer;

		private const float m_minWaitTime = 2.0f;

		private const float m_maxWaitTime = 10.0f;

		public PetIdleState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.m_idleTimer = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			this.m_idleTimer = this.m_params as TimerParams;
			// OnEnter needs params of type TimerParams, and it draws a new random duration on each
			// entry.
			this.m_idleTimer.Duration = OEIRandom.Range(m_minWaitTime, m_maxWaitTime);
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();

			Mover mover = this.Owner.GetComponent<Mover>();
			if (mover != null)
			{
				mover.Stop();
				mover.enabled = false;
			}

			AnimationController animController = this.Owner.GetComponent<AnimationController>();

			if (animController != null)
			{
				animController.ClearReactions();
				animController.ClearAnimationTypes();
				animController.ClearCurrentAnimation();
			}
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
