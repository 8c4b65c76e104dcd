/*
 * Freezes the owner while it is paralyzed: the first update freezes its animation and adds a
 * frozen effect to its Mover, and OnExit undoes both. The audio base is given the paralyzed event
 * type.
 */
using Game.GameData;

namespace Game.AI
{
	public class ParalyzedState : AudioAIState
	{
		private AnimationController m_animationController;
		
		private Mover m_mover;

		public ParalyzedState()
			: base()
		{
		}

		protected override Game.GameData.AnimationAIAudioEventType GetAudioEventType()
		{
			return Game.GameData.AnimationAIAudioEventType.Paralyzed;
		}

		public override void Reset()
		{
			this.m_animationController = null;
			this.m_mover = null;
			base.Reset();
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();

			this.m_animationController = this.Owner.GetComponent<AnimationController>();
			this.m_mover = this.Owner.GetComponent<Mover>();

			this.m_animationController.IsAnimationFrozen = true;
			this.m_mover.AddFrozenEffect();
		}

		public override void OnExit()
		{
			// Each undo runs only if OnFirstUpdate set the reference, so exiting before the first
			// update leaves the mover's frozen effects untouched.
			if (this.m_animationController != null)
			{
				this.m_animationController.IsAnimationFrozen = false;
			}

			if (this.m_mover != null)
			{
				this.m_mover.RemoveFrozenEffect();
			}

			base.OnExit();
		}
	}
}
