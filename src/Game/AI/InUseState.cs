/*
 * Plays the attack animation, using the usable object's animation as the variation, and turns the
 * owner toward that object every frame. The object comes from UseObjectParams, and without one the
 * state ends before any animation starts. When the animation signals a hit, the usable's
 * PrerequisiteAction runs for the owner, and the hiding base restores any equipment slots hidden
 * during the animation.
 */
using Game.GameData;
using UnityEngine;

namespace Game.AI
{
	public class InUseState : PlayAnimationHideState
	{
		private AIController m_aiController;

		private Usable m_usable;

		public InUseState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.m_aiController = null;
			this.m_usable = null;
		}

		protected override Game.GameData.AnimationType GetAnimationType()
		{
			return Game.GameData.AnimationType.Attack;
		}

		protected override int GetVariation()
		{
			// Reached only once m_usable is set; without UseObjectParams it stays null and
			// OnFirstUpdate ends the state first.
			return (int)this.m_usable.Animation;
		}

		public override void OnFirstUpdate()
		{
			this.m_aiController = this.Owner.GetComponent<AIController>();
			UseObjectParams useObjectParam = this.m_params as UseObjectParams;
			if (useObjectParam != null)
			{
				this.m_usable = useObjectParam.Usable;
			}

			// Covers both params of another type and UseObjectParams without a Usable; returning
			// here skips base.OnFirstUpdate, so no animation is started.
			if (this.m_usable == null)
			{
				this.m_isStateFinished = true;
				return;
			}

			base.OnFirstUpdate();
		}

		public override void Update()
		{
			// Unity's null check is also true once the usable object has been destroyed during the
			// animation, which ends the state.
			if (this.m_usable == null)
			{
				this.m_isStateFinished = true;
				return;
			}

			this.m_aiController.FaceTarget(this.m_usable.gameObject);
			base.Update();
		}

		protected override void OnHit()
		{
			if (this.m_usable != null)
			{
				this.m_usable.PrerequisiteAction(this.Owner);
			}
		}
	}
}
