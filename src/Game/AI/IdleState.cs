/*
 * Idles the owner: OnEnter caches its AIController and AnimationController, and the first update
 * clears the current animation.
 */
using Onyx;

namespace Game.AI
{
	public class IdleState : AIState
	{
		protected AIController m_aiController;

		protected AnimationController m_animationController;

		public IdleState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			m_aiController = null;
			m_animationController = null;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_aiController = Owner.GetComponent<AIController>();
			m_animationController = Owner.GetComponent<AnimationController>();
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();

			// The owner may lack an AnimationController, in which case no animation is cleared.
			if (m_animationController != null)
			{
				m_animationController.ClearCurrentAnimation();
			}
		}
	}
}
