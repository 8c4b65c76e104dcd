/*
 * Parks the owner by stopping its mover and disabling it on the first update, which leaves it off
 * while the state lasts.
 */
using Onyx;

namespace Game.AI
{
	public class InactiveState : AIState
	{
		private AIController m_aiController;

		public InactiveState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			m_aiController = null;
		}

		public override void OnEnter()
		{
			m_aiController = Owner.GetComponent<AIController>();
		}

		public override void OnFirstUpdate()
		{
			// Uses the AIController cached in OnEnter, so OnEnter must run first.
			Mover mover = m_aiController.Mover;
			if (mover != null)
			{
				mover.Stop();
				mover.enabled = false;
			}
		}
	}
}
