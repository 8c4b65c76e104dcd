using Game.GameData;

namespace Game.AI
{
	/// <summary>
	/// Plays a reaction on the owner's animation controller from the first update, with the owner
	/// held in place. A play-once reaction finishes when it has played out; a looping one runs until
	/// something else ends the state. The reaction is cleared on exit.
	/// </summary>
	public abstract class PlayReactionState : AudioAIState
	{
		protected AnimationController m_animController;

		private bool m_hasReactionStarted;

		protected PlayReactionState()
		{
		}

		protected abstract ReactionType GetReactionType();

		protected abstract bool GetPlayOnce();

		public override void Reset()
		{
			base.Reset();
			m_animController = null;
			m_hasReactionStarted = false;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			m_animController = Owner.GetComponent<AnimationController>();

			Mover mover = Owner.GetComponent<Mover>();
			if (mover != null)
			{
				mover.Stop();
			}
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();
			if (m_animController != null)
			{
				m_animController.PlayReaction(GetReactionType());
				m_animController.Loop = !GetPlayOnce();
			}
		}

		public override void Update()
		{
			base.Update();
			if (m_isStateFinished || !GetPlayOnce())
			{
				return;
			}

			if (m_animController == null)
			{
				m_isStateFinished = true;
				return;
			}

			// Finished once the reaction has played and stopped, or at once when the controller
			// never started it.
			if (m_animController.IsPlayingAnimation(GetReactionType()))
			{
				m_hasReactionStarted = true;
			}
			else if (m_hasReactionStarted || !m_animController.IsAnimationPending())
			{
				m_isStateFinished = true;
			}
		}

		public override void OnExit()
		{
			if (m_animController != null)
			{
				m_animController.ClearReactions();
			}
			base.OnExit();
		}

		public override bool CanBehaviorBeCancelledByUser()
		{
			return false;
		}
	}
}
