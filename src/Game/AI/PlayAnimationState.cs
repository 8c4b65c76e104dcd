using System;
using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Plays one animation, chosen by the subclass, from the first update and finishes when it has
	/// played out. The animation's hit event calls OnHit.
	/// </summary>
	public abstract class PlayAnimationState : AIState
	{
		protected AnimationController m_animController;

		private bool m_hasAnimationStarted;

		private AnimationType m_animationType;

		private int m_variation;

		protected PlayAnimationState()
		{
		}

		protected abstract AnimationType GetAnimationType();

		protected abstract int GetVariation();

		protected virtual void OnHit()
		{
		}

		public override void Reset()
		{
			base.Reset();
			m_animController = null;
			m_hasAnimationStarted = false;
			m_animationType = AnimationType.None;
			m_variation = 0;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_animController = Owner.GetComponent<AnimationController>();
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();
			if (m_animController == null)
			{
				m_isStateFinished = true;
				return;
			}

			m_animationType = GetAnimationType();
			m_variation = GetVariation();
			m_animController.OnEventHit += HandleEventHit;
			m_animController.ClearCurrentAnimation();
			m_animController.PlayAnimation(m_animationType, m_variation);
			m_animController.Loop = false;
		}

		public override void Update()
		{
			base.Update();
			if (m_isStateFinished)
			{
				return;
			}

			// Finished once the animation has played and stopped, or at once when the controller
			// never started it.
			if (m_animController.IsPlayingAnimation(m_animationType, m_variation))
			{
				m_hasAnimationStarted = true;
			}
			else if (m_hasAnimationStarted || !m_animController.IsAnimationPending())
			{
				m_isStateFinished = true;
			}
		}

		public override void OnExit()
		{
			if (m_animController != null)
			{
				m_animController.OnEventHit -= HandleEventHit;
				if (!m_isStateFinished)
				{
					m_animController.ClearCurrentAnimation();
				}
			}
			base.OnExit();
		}

		private void HandleEventHit(object sender, EventArgs e)
		{
			OnHit();
		}
	}
}
