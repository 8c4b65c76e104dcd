/*
 * Holds what attack AI states share: the attack, the AI and animation controllers and the action
 * parameters, which subclasses such as AttackIntroState fill in before use. Reset nulls them so
 * the state can be reused. CheckReturnedToIdle, polled while an attack runs, notes when the attack
 * animation starts, clears it once it has stopped with nothing pending, and finishes the state
 * when idle plays.
 */
using UnityEngine;
using Onyx;

namespace Game.AI
{
	public class AttackBaseState : AIState
	{
		protected AttackBase m_attack;
		protected AIController m_aiController;
		protected AnimationController m_animationController;
		protected ActionParams m_actionParams;
		bool m_shouldReturnToIdle;
		bool m_startedAttackAnimation;

		public AttackBaseState() { }

		public override void Reset()
		{
			m_aiController = null;
			m_animationController = null;
			m_attack = null;
			m_actionParams = null;
			m_shouldReturnToIdle = false;
			m_startedAttackAnimation = false;

			base.Reset();
		}
		/// <summary>
		/// Needs m_animationController and m_attack to be set, so call it only after a subclass has
		/// assigned them.
		/// </summary>
		protected void CheckReturnedToIdle()
		{
			if (!m_isStateFinished)
			{
				if (m_animationController.IsPlayingAnimation(GameData.AnimationType.Attack, m_attack.AttackVariation))
				{
					m_startedAttackAnimation = true;
				}
				else if (m_shouldReturnToIdle && m_animationController.IsPlayingIdle)
				{
					m_isStateFinished = true;
				}
				else if (m_startedAttackAnimation &&
						 m_animationController.CurrentAnimationType != GameData.AnimationType.None &&
						 !m_animationController.IsAnimationPending() &&
						 !m_animationController.IsPlayingAnimation(GameData.AnimationType.Attack, m_attack.AttackVariation))
				{
					m_animationController.ClearCurrentAnimation();
					m_shouldReturnToIdle = true;
				}
			}
		}
	}
}
