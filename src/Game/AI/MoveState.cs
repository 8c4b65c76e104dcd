/*
 * Moves the owner to a destination or target through a PathingController, taking settings from
 * IMoveParams params or, failing that, from the state's AIMoveComponent. Entry configures the
 * Mover and the pathing, and may finish at once if the owner is already there. Each Update
 * advances the path, restarts it after the mover unfreezes, and reroutes to a free spot when a
 * partial path runs out. A jump raised by the Mover replaces pathing with a jump sub-behavior, and
 * when that behavior is popped the move state resets and re-enters itself. OnExit clears speed
 * overrides, starts the AI hold timer and may fire the scripted-move-complete event.
 */
using Game.GameData;
using Onyx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.AI
{
	public class MoveState : AIState
	{
		private AIMoveComponent m_moveComponent;

		private IMoveParams m_moveParams;

		private PathingParams m_pathingParams;

		private PathingController m_pathingController;

		protected Mover m_mover;

		private bool m_isFrozen;

		private bool m_isBlocked;

		private AIBehavior m_aiSubBehavior;

		public override AIBehavior SubBehavior
		{
			get
			{
				return this.m_aiSubBehavior;
			}
		}

		public override bool IsMoving
		{
			get
			{
				return true;
			}
		}

		public MoveState()
			: base()
		{
			// Created once and reused; Reset clears them instead of allocating new ones.
			m_pathingParams = new PathingParams();
			m_pathingController = new PathingController();
		}

		public override void Reset()
		{
			base.Reset();
			this.ResetMoveState();
		}

		private void ResetMoveState()
		{
			this.m_moveComponent = null;
			this.m_moveParams = null;
			this.m_mover = null;

			m_pathingParams.Reset();
			m_pathingController.Reset();

			this.m_isFrozen = false;
			this.m_isBlocked = false;

			this.m_aiSubBehavior = null;
		}

		/**
		* @brief Return the movement type for the pathing params
		*/
		protected virtual Game.GameData.MovementType GetMovementType()
		{
			// Params take precedence. m_moveComponent is set only when the params are not
			// IMoveParams, and this fallback, like those in the next two getters, relies on that.
			if (m_moveParams != null)
			{
				return m_moveParams.GetMovementType();
			}

			return m_moveComponent.MovementType;
		}

		protected virtual bool GetRequiresLOS()
		{
			if (m_moveParams != null)
			{
				return m_moveParams.GetRequiresLOS();
			}

			return m_moveComponent.RequiresLOS;
		}

		protected virtual bool GetShowDestinationCircle()
		{
			if (m_moveParams != null)
			{
				return m_moveParams.GetShowDestinationCircle();
			}

			return m_moveComponent.ShowDestinationCircle;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			this.OnEnterMoveState();
		}

		private void OnEnterMoveState()
		{
			this.m_moveParams = this.m_params as IMoveParams;
			if (m_moveParams == null)
			{
				// Only here is m_moveComponent assigned; it stays null when IMoveParams are
				// present.
				this.m_moveComponent = this.m_aiStateData.Component as AIMoveComponent;
			}

			this.m_mover = this.Owner.GetComponent<Mover>();

			// TargetWaypoint is cleared and WillStopAtGoal reset to true here; a waypoint target
			// below can set them again.
			this.m_mover.ClearForcedTurnDirection();
			this.m_mover.ReachedGoal = false;
			// Balanced by the Unsubscribe calls in OnExit and EndJump.
			this.m_mover.OnJump.Subscribe(BeginJump);
			this.m_mover.WillStopAtGoal = true;
			this.m_mover.TargetWaypoint = null;

			this.m_pathingParams.Destination = this.m_params.GetPosition();
			this.m_pathingParams.Target = this.m_params.GetTargetObject();
			this.m_pathingParams.ArrivalDistance = this.m_params.GetRadius();
			this.m_pathingParams.MovementType = GetMovementType();
			this.m_pathingParams.RequiresLOS = GetRequiresLOS();

			if (this.m_pathingParams.Target != null)
			{
				Waypoint waypoint = this.m_pathingParams.Target.GetComponent<Waypoint>();
				if (waypoint != null)
				{
					this.m_pathingParams.IsTargetWaypoint = true;
					this.m_mover.TargetWaypoint = this.m_pathingParams.Target;

					// An instant nav point lets the mover pass through without stopping.
					if (waypoint.IsInstantNavPoint)
					{
						this.m_mover.WillStopAtGoal = false;
					}
				}
			}

			PartyMember member = this.Owner.GetComponent<PartyMember>();

			if (member != null)
			{
				// Party members never open or reclose blocking doors while pathing.
				this.m_pathingParams.OpensBlockingDoors = false;
				this.m_pathingParams.RecloseBlockingDoors = false;

				// If the player is multiselected, then want to set all movement speed params to the same value. This is basically to stop them from getting strung out while moving, so the override speed
				// is the slowest player speed
				if (!GameState.InCombat && PartyManager.Instance.IsSelectedPartyMember(member) && this.m_pathingParams.MovementType == Game.GameData.MovementType.Run)
				{
					// Example: three selected members with run speeds 5, 4.2 and 6 all get 4.2 as
					// the override speed.
					List<PartyMember> selectedMembers = PartyManager.Instance.GetSelectedPartyMembers();

					if (selectedMembers.Count > 1)
					{
						float slowestRunSpeed = float.MaxValue;

						for (int i = 0; i < selectedMembers.Count; ++i)
						{
							PartyMember pm = selectedMembers[i];
							if (pm.AIController.Mover.RunSpeed < slowestRunSpeed)
							{
								slowestRunSpeed = pm.AIController.Mover.RunSpeed;
							}
						}

						this.m_pathingParams.OverrideSpeed = true;
						this.m_pathingParams.OverrideSpeedValue = slowestRunSpeed;
					}
				}
			}
			else
			{
				this.m_pathingParams.OpensBlockingDoors = true;
				AIController ai = this.Owner.GetComponent<AIController>();
				// Blocking doors that a non-party character opens are closed again only when it is
				// not fighting.
				this.m_pathingParams.RecloseBlockingDoors = !ai.IsFighting;
			}

			// The frozen flag is read before pathing starts, so Update can restart the path once
			// the mover thaws.
			this.m_isFrozen = this.m_mover.Frozen;
			this.m_mover.enabled = true;
			this.m_pathingController.Init(this.Owner, this.m_pathingParams, true);

			// Already at the destination: the mover is switched back off and the state finishes
			// without clearing animations.
			if (this.m_pathingController.ReachedDestination())
			{
				this.m_mover.enabled = false;
				this.m_isStateFinished = true;
				return;
			}

			AnimationController animController = this.Owner.GetComponent<AnimationController>();
			if (animController != null)
			{
				animController.ClearInterrupt();
				animController.ClearCurrentAnimation();
			}

			// Compares squared 2D distances to avoid a square root. With an arrival distance of
			// 0.5, a last route point 0.4 away gives 0.16 < 0.25, so a partial path that already
			// ends here stops the move.
			if (this.m_mover.IsPartialPath() && Onyx.Math.Distance2DSquared(this.m_mover.transform.position, this.m_mover.Route[this.m_mover.Route.Count - 1]) < this.m_mover.ArrivalDistance * this.m_mover.ArrivalDistance)
			{
				this.m_isStateFinished = true;
				this.m_mover.Stop();
			}
		}

		public override void OnExit()
		{
			base.OnExit();
			this.m_mover.ClearOverrideRunSpeed();
			this.m_mover.ClearOverrideWalkSpeed();

			AIController ai = this.Owner.GetComponent<AIController>();
			ai.StartHoldTimer();

			this.m_mover.WillStopAtGoal = true;

			// A reroute caused by blocking in Update is reported to the mover only on exit.
			if (this.m_isBlocked)
			{
				this.m_mover.Blocked = true;
			}

			this.m_mover.OnJump.Unsubscribe(BeginJump);

			this.FreeSubBehavior();

			// The script event runs only when the move finished on its own rather than being
			// interrupted, and only if the params ask for a callback.
			if (m_isStateFinished && m_moveParams != null && m_moveParams.HasScriptCallback())
			{
				ScriptEvent se = Owner.GetComponent<ScriptEvent>();
				if (se)
				{
					se.ExecuteScript(ScriptEvent.ScriptEvents.OnScriptedMoveComplete);
				}
			}
		}

		public override void Update()
		{
			base.Update();

			// While a jump sub-behavior exists it gets the update, and pathing is skipped
			// entirely.
			if (this.m_aiSubBehavior != null)
			{
				this.m_aiSubBehavior.Update(false);
				return;
			}

			if (m_isFrozen)
			{
				// Once the mover unfreezes, the path is built again from the current pathing
				// params.
				if (!this.m_mover.Frozen)
				{
					this.m_pathingController.Init(Owner, m_pathingParams, true);
					m_isFrozen = false;
				}
			}
			else
			{
				this.m_isFrozen = this.m_mover.Frozen;
			}

			this.m_pathingController.UpdateStealth();
			this.m_pathingController.Update();

			// The mover is enabled again every frame while this state runs.
			this.m_mover.enabled = true;

			if (this.m_pathingController.ReachedDestination())
			{
				this.m_isStateFinished = true;
				return;
			}

			// Check to see if were blocked before we can get to the end path point -> consider us blocked
			if (this.m_mover.IsPartialPath() && Onyx.Math.Distance2DSquared(this.m_mover.transform.position, this.m_mover.Route[this.m_mover.Route.Count - 1]) < this.m_mover.ArrivalDistance * this.m_mover.ArrivalDistance)
			{
				// Marks the move as blocked and repaths to the nearest unoccupied location around
				// the owner; the move then ends once that spot is reached.
				this.m_isBlocked = true;

				Vector3 nearest = NavMeshUtility.NearestUnoccupiedLocation(this.m_mover.transform.position, 6.0f, this.m_mover);
				this.m_pathingParams.Destination = nearest;
				this.m_pathingController.Init(this.Owner, m_pathingParams, true);
			}
		}

		public override void UpdateWhenPaused()
		{
			base.UpdateWhenPaused();
			if (this.m_aiSubBehavior != null)
			{
				// While paused the sub-behavior still updates, with true passed instead of the
				// false that Update passes.
				this.m_aiSubBehavior.Update(true);
			}
		}

		public override string GetDebugText()
		{
			String text = base.GetDebugText();

			if (this.m_aiSubBehavior != null)
			{
				text += this.m_aiSubBehavior.GetDebugText();
			}

			return text;
		}

		/** Start a jump state transition */
		private void BeginJump(Vector3 startPosition, Vector3 endPosition)
		{
			// Frees any earlier sub-behavior first, so only one jump behavior exists at a time;
			// the mover stays disabled while the jump sub-behavior runs.
			this.FreeSubBehavior();

			this.m_mover.enabled = false;
			this.m_aiSubBehavior = AIBehaviorManager.AllocateJumpBehavior(startPosition, endPosition, 1);
			this.m_aiSubBehavior.Init(this.Owner);
			this.m_aiSubBehavior.OnEnter();
		}

		/** End a jump state transition */
		private void EndJump()
		{
			this.FreeSubBehavior();

			// A behavior queued behind the jump may have taken over and ended this move.
			if (this.ParentBehavior.CurrentState != this)
			{
				return;
			}

			// Unsubscribing before OnEnterMoveState matters because that method subscribes
			// BeginJump again; without this the handler would be attached twice and each jump
			// would run BeginJump twice.
			this.m_mover.OnJump.Unsubscribe(BeginJump);

			// Re-runs the whole entry setup for the original params, including a new path and a
			// fresh arrival check.
			this.ResetMoveState();
			this.OnEnterMoveState();
		}

		public override void PopSubBehavior()
		{
			// Popping the sub-behavior ends the jump and resumes the move.
			this.EndJump();
		}

		private void FreeSubBehavior()
		{
			if (this.m_aiSubBehavior != null)
			{
				this.m_aiSubBehavior.OnExit();
				ResourceManager.AIManager.FreeAIBehavior(this.m_aiSubBehavior);
				this.m_aiSubBehavior = null;

				AIController ai = this.Owner.GetComponent<AIController>();
				// After a jump sub-behavior is freed, a queued behavior with higher priority than
				// the current one takes over by popping the current behavior.
				if (ai.BehaviorStack.QueuedBehavior != null && ai.BehaviorStack.QueuedBehavior.Priority > ai.BehaviorStack.CurrentBehavior.Priority)
				{
					ai.BehaviorStack.PopCurrentBehavior();
				}
			}
		}
	}
}
