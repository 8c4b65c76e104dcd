/*
 * Moves the owner in a straight line from the jump start to the jump end while the jump reaction
 * plays. Travel begins only when the animation controller raises its jump-start event, and the
 * speed comes from the global travel time for the jump's animation variation. During the jump the
 * AI is marked busy, the mover is flagged as jumping, and a phantom mover is allocated at the end
 * point. OnExit releases all of these, warps the owner to the end if an interrupted jump was under
 * way, and marks the JumpParams complete so the jump is not replayed.
 */
using Game.GameData;
using Onyx;
using System;
using UnityEngine;

namespace Game.AI
{
	public class JumpState : PlayReactionState
	{
		private JumpParams m_jumpParams;

		private Vector3 m_start = Vector3.zero;

		private Vector3 m_end = Vector3.zero;

		private Vector3 m_moveDir = Vector3.zero;

		private float m_speed;

		private Quaternion m_facing = Quaternion.identity;

		private bool m_isJumping;

		private bool m_reachedGoal;

		private Transform m_transform;

		private Mover m_mover;

		private AIController m_aiController;

		private GameObject m_phantomMover;

		public override bool BlockPathing
		{
			get
			{
				return false;
			}
		}

		public JumpState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
			this.m_jumpParams = null;
			this.m_start = Vector3.zero;
			this.m_end = Vector3.zero;
			this.m_moveDir = Vector3.zero;
			this.m_speed = 0f;
			this.m_facing = Quaternion.identity;
			this.m_isJumping = false;
			this.m_reachedGoal = false;
			this.m_transform = null;
			this.m_mover = null;
			this.m_aiController = null;
			this.m_phantomMover = null;
		}

		protected override Game.GameData.ReactionType GetReactionType()
		{
			return Game.GameData.ReactionType.Jump;
		}

		protected override bool GetPlayOnce()
		{
			return true;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			this.m_jumpParams = this.m_params as JumpParams;
			// JumpParams already marked complete by an earlier OnExit end the state at once, so a
			// re-entered jump does not play again.
			if (this.m_jumpParams.IsComplete)
			{
				this.m_isStateFinished = true;
				return;
			}
		}

		public override void OnFirstUpdate()
		{
			// The variation and the jump-start handler are set before the base call, so the base
			// sees the right variation and no jump-start event raised from it is missed.
			this.m_animController = this.Owner.GetComponent<AnimationController>();
			this.m_animController.JumpVariation = this.m_jumpParams.AnimationVariation;
			this.m_animController.OnEventJumpStart += new EventHandler(this.StartJump);
			base.OnFirstUpdate();

			this.m_transform = this.Owner.transform;
			this.m_mover = this.Owner.GetComponent<Mover>();
			this.m_aiController = this.Owner.GetComponent<AIController>();

			// Any missing component ends the state here, which is why OnExit null-checks each
			// field it releases.
			if (this.m_mover == null || this.m_animController == null || this.m_aiController == null)
			{
				this.m_isStateFinished = true;
				return;
			}

			this.m_start = this.m_jumpParams.StartPosition;
			this.m_end = this.m_jumpParams.EndPosition;

			// Velocity is the magnitude of the direction from the start to the end, divided by the travel time specified within global game settings
			Vector3 dir = this.m_end - this.m_start;
			float mag = dir.magnitude;
			float travelTime = 0f;
			if (this.m_jumpParams.AnimationVariation >= 0 && this.m_jumpParams.AnimationVariation < GlobalGameSettingsGameData.Instance.JumpTravelTimes.Count)
			{
				travelTime = GlobalGameSettingsGameData.Instance.JumpTravelTimes[this.m_jumpParams.AnimationVariation];
			}
			else
			{
				UnityEngine.Debug.LogWarning("No jump travel time registered for given jump animation variation");
			}
			// travelTime stays 0 for an unknown variation, so the character holds still and OnExit
			// places it at the end. Example: 6 units over 1.5 s gives 4 units/s.
			this.m_speed = travelTime > 0f ? mag / travelTime : 0f;

			this.m_moveDir = dir.normalized;

			// Only the horizontal part of the direction sets the facing, so a jump up or down
			// keeps the owner upright. Example: dir (3, 2, 4) becomes flat (0.6, 0, 0.8).
			Vector3 flatDir = this.m_moveDir;
			flatDir.y = 0f;
			flatDir.Normalize();
			this.m_facing = Quaternion.LookRotation(flatDir);

			this.m_aiController.IsBusy = true;
			this.m_mover.IsJumping = true;

			// Allocates a phantom mover with the owner's radius at the landing point; OnExit frees
			// it.
			this.m_phantomMover = SingletonBehavior<PathFindingManager>.Instance.PhantomMoverManager.Allocate(this.m_end, this.m_mover.Radius);
		}

		public override void Update()
		{
			// The facing is applied again every frame, both before and during travel.
			this.m_transform.rotation = this.m_facing;

			// Until StartJump fires, only the facing and the base reaction update run.
			if (this.m_isJumping)
			{
				Vector3 nextPos = this.m_transform.position + this.m_moveDir * this.m_speed * Time.deltaTime;

				// If we've moved pass the end position, just position it at the end.
				Vector3 remDir = (m_end - nextPos).normalized;
				remDir.Normalize();

				// A negative dot product means the end now lies behind the next position. Example:
				// moving along +x toward x = 10, a next position at x = 10.2 gives a remaining
				// direction of -x and a dot of -1, so the owner snaps to the end and the state
				// finishes.
				bool passedEnd = Vector3.Dot(this.m_moveDir, remDir) < 0f;
				if (passedEnd)
				{
					nextPos = this.m_end;
				}

				this.m_transform.position = nextPos;

				if (passedEnd)
				{
					this.m_reachedGoal = true;
					this.m_isStateFinished = true;
					// Returning here skips base.Update on the arrival frame.
					return;
				}
			}

			base.Update();
		}

		public override void OnExit()
		{
			// This happens when the animation was interrupted (killed).  Warp our position to the end
			if (!this.m_jumpParams.IsComplete && !m_reachedGoal && this.m_isJumping)
			{
				this.m_transform.position = this.m_end;
			}
			// OnFirstUpdate may have returned before allocating anything, so each release below
			// checks its field first.
			if (this.m_phantomMover != null)
			{
				SingletonBehavior<PathFindingManager>.Instance.PhantomMoverManager.Free(this.m_phantomMover);
			}

			if (this.m_animController != null)
			{
				this.m_animController.OnEventJumpStart -= new EventHandler(this.StartJump);
			}

			if (this.m_aiController != null)
			{
				this.m_aiController.IsBusy = false;
			}

			if (m_jumpParams != null)
			{
				this.m_jumpParams.IsComplete = true;
			}
			// Unity's object truth test is false for a missing or destroyed Mover.
			if (this.m_mover)
			{
				this.m_mover.IsJumping = false;
			}

			base.OnExit();
		}

		/// <summary>
		/// Handles the jump-start animation event; it only starts travel, and Update does the
		/// moving.
		/// </summary>
		private void StartJump(object sender, EventArgs args)
		{
			m_isJumping = true;
		}
	}
}
