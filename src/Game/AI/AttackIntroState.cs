using System;
using UnityEngine;

namespace Game.AI
{
	public class AttackIntroState : AttackBaseState
	{
		/// <summary>
		/// A timer for when the attack animation starts. It is also used to check to pause game if the attack animation can trigger a autopause
		/// </summary>
		public float AnimationTimer { get; private set; }
		/// <summary>
		/// Used for animation cancelling. The timer stops and returns to fire event
		/// </summary>
		protected bool m_hasAttackAnimStarted = false;
		bool m_hasFiredAutopause;

		protected bool m_reachedHitFrame = false;
		public AttackIntroState() { }
		public override void Reset()
		{
			base.Reset();
			AnimationTimer = 0;
			m_hasAttackAnimStarted = false;
			m_hasFiredAutopause = false;
			m_reachedHitFrame = false;
		}

		/// <summary>
		/// Setup happens on the first update. Event handlers are added here and must match the
		/// removals in OnExit. With no attack the action and state end immediately.
		/// </summary>
		public override void OnFirstUpdate()
		{
			m_aiController = Owner.GetComponent<AIController>();
			m_animationController = Owner.GetComponent<AnimationController>();
			m_actionParams = ParentBehavior.AIParams as ActionParams;
			m_attack = GetAttack();
			m_actionParams.CurrentAttack = m_attack;
			if(m_animationController != null)
			{
				m_animationController.OnEventHit += OnEventHit;
				m_animationController.OnEventIncomingAttack += OnEventIncomingAttack;
				m_animationController.OnEventTeleport += OnEventTeleport;
				m_animationController.OnEventVFX += OnEventVFX;
				m_animationController.OnEventClearVFX += OnEventClearVFX;
				m_animationController.OnEventGoVisible += OnEventGoVisible;
				m_animationController.OnEventGoInvisible += OnEventGoInvisible;
			}

			if (m_attack != null)
			{
				Vector3 targetPos = m_actionParams.GetPosition();

				if( m_aiController.IsFacingTarget( targetPos ) )
				{
					PlayAttackAnimation();
				}
			}
			else
			{
				m_actionParams.CurrentAction.IsActionFinished = true;
				m_isStateFinished = true;
			}
			if(m_actionParams.CurrentAction != null)
			{
				bool shoutToAll = m_actionParams.CurrentAction.GetShouldShoutToAlliesIntermittently();
				if(shoutToAll)
				{
					m_aiController.ShoutToAllies( m_actionParams.CurrentAction.GetTarget(), m_aiController.ShoutRange, false, false, m_actionParams.CurrentAction.GetTargetPosition() );
				}
			}
		}
		public override void Update()
		{
			if (m_attack.Owner != Owner)
			{
				// This could happen if this attack has been stolen by someone else
				m_actionParams.CurrentAction.IsActionFinished = true;
				m_isStateFinished = true;
				return;
			}
			if (m_hasAttackAnimStarted)
			{
				AnimationTimer += Time.deltaTime;

				// Lets see if we have an autopausable animation
				if (!m_hasFiredAutopause && AnimationTimer + 0.25f >= m_attack.GetAnimationHitTime())
				{
					m_hasFiredAutopause = true;
					if (!m_aiController.GetDesiredAttack( m_actionParams.GetTargetObject() ).Equals(m_attack))
					{
						GameState.AutoPause( AutoPauseOptions.PauseEvent.PartyMemberAboutToCastLongAbility, Owner, Owner, m_attack.AbilityOrigin );
					}
				}
				
				CheckReturnedToIdle();
			}
			else 
			{
				// The animation waits until the owner faces the target; FaceTarget below turns it
				// each frame.
				Vector3 targetPos = m_actionParams.GetPosition();
				if( m_aiController.IsFacingTarget( targetPos ) )
				{
					PlayAttackAnimation();
				}
			}
			m_aiController.FaceTarget(m_actionParams.GetPosition());
		}
		public override void UpdateWhenPaused()
		{
			m_aiController.FaceTarget(m_actionParams.GetPosition());
		}
		public override void OnExit()
		{
			if (m_animationController != null)
			{
				m_animationController.OnEventHit -= OnEventHit;
				m_animationController.OnEventIncomingAttack -= OnEventIncomingAttack;
				m_animationController.OnEventTeleport -= OnEventTeleport;
				m_animationController.OnEventVFX -= OnEventVFX;
				m_animationController.OnEventClearVFX -= OnEventClearVFX;
				m_animationController.OnEventGoVisible -= OnEventGoVisible;
				m_animationController.OnEventGoInvisible -= OnEventGoInvisible;

				if (!m_isStateFinished)
				{
					m_animationController.ClearCurrentAnimation();
					m_animationController.CancelAction();
				}
			}
			// We might be interrupted before we have finished our cast and need to set the cooldown. In "real" combat we would finish our cast before we get interrupted but
			// in the AIDebugController, that is not the case. So we need to set the cooldown to avoid proper behavior off of cooldown state.
			if(!m_isStateFinished)
			{
				m_aiController.BeginCooldown(m_actionParams.CurrentAction.DecisionTreeID, m_actionParams.CurrentAction.NodeID);
			}
			if(m_attack != null)
			{
				m_attack.Exit();
			}
		}
		/// <summary>
		/// Used for charge time animations. This is an estimated value based on estimated attack speed for the ability
		/// </summary>
		/// <returns>0 to 1. 1 being 100% done.</returns>
		public float GetNormalizedProgress()
		{
			if (m_attack != null)
			{
				// Divides by the hit time, so a zero hit time gives infinity or NaN; before the
				// animation starts AnimationTimer is 0.
				return AnimationTimer / m_attack.GetAnimationHitTime();
			}
			return 0.0f;
		}
		/// <summary>
		/// Used for gameplay. The amount of time remaining in the animation of the attack. This is calculated by the attack speed.
		/// </summary>
		/// <returns>(0f+) The time in seconds</returns>
		public float GetRemainingTime()
		{
			if (m_attack != null)
			{
				return m_attack.GetAnimationHitTime() - AnimationTimer;
			}
			return 0.0f;
		}
		public override bool CanBehaviorBeCancelledByUser()
		{
			return true;
		}
		private void OnEventHit(object sender, System.EventArgs e)
		{
			AttackHitFrame();
		}
		private void OnEventIncomingAttack(object sender, System.EventArgs e)
		{
			if (m_attack != null)
			{
				m_attack.IncomingAttackFrame ();
			}
		}
		private void OnEventTeleport(object sender, System.EventArgs e)
		{
			TeleportAttack attack = m_attack as TeleportAttack;
			if(attack != null)
			{
				attack.Teleport();
			}
		}
		private void OnEventVFX(object index, System.EventArgs e)
		{
			if(m_attack != null)
			{
				m_attack.TriggerAnimEventVFX((int)index);
			}
		}
		private void OnEventClearVFX(object index, System.EventArgs e)
		{
			if (m_attack != null)
			{
				m_attack.ClearAnimEventVFX((int)index);
			}
		}
		private void OnEventGoVisible(object sender, System.EventArgs e)
		{
			TeleportAttack attack = m_attack as TeleportAttack;
			if (attack != null)
			{
				attack.BecomeVisible();
			}
		}
		private void OnEventGoInvisible(object sender, System.EventArgs e)
		{
			TeleportAttack attack = m_attack as TeleportAttack;
			if (attack != null)
			{
				attack.BecomeInvisible();
			}
		}

		/// <summary>
		/// This code is called when the animation has reached the hit animation. The action is completed at that point and the state jumps to the next one
		/// </summary>
		protected virtual void AttackHitFrame()
		{
			// Order matters: the target location is adjusted before HitFrame uses it, and the
			// action is marked finished or mid-action before the cooldown begins and the next
			// desired attack is performed.
			m_reachedHitFrame = true;
			bool triggersRecovery = TriggersRecovery();
			if (m_attack != null)
			{
				AdjustAttackTargetLocation();

				m_attack.HitFrame();

				if (triggersRecovery)
				{
					EnterRecovery();
				}
			}
			if (triggersRecovery)
			{
				m_actionParams.CurrentAction.IsActionFinished = true;
			}
			else
			{
				m_actionParams.CurrentAction.IsMidAction = true;
			}


			if (!m_aiController.GetDesiredAttack( m_actionParams.GetTargetObject() ).Equals(m_attack))
			{
				GameState.AutoPause( AutoPauseOptions.PauseEvent.PartyMemberCastFinished, Owner, Owner, m_attack.AbilityOrigin );
			}
			//At last. The cooldown can start!
			m_aiController.BeginCooldown(m_actionParams.CurrentAction.DecisionTreeID, m_actionParams.CurrentAction.NodeID);
			m_aiController.PerformDesiredAttack(m_actionParams.GetTargetObject());
			m_isStateFinished = true;
		}
		protected virtual void PlayAttackAnimation()
		{
			int attackAnim = GetAttackAnimation();
			Equipment equipment = Owner.GetComponent<Equipment>();
			if (equipment) 
			{
				equipment.SheatheWeapons( false );
			}
			// An animation index of zero or below skips the animation and timer reset, but the attack
			// is still entered below and counted as started.
			if (attackAnim > 0)
			{
				float attackSpeedMultiplier = m_attack.GetAttackSpeedMultiplier();
				
				bool isOffHand = CharacterStatsUtility.IsOffhandAttack(Owner, m_attack);
				m_animationController.PlayAnimation(GameData.AnimationType.Attack, attackAnim, attackSpeedMultiplier, isOffHand);
				m_animationController.Instant = m_attack.IsCastSpeedInstant();
				PlayCastAudio();

				if (m_attack.IsNormalAttack)
				{
					ChatterManager.Instance.StartSoundSetChatter(GameData.ChatterEventType.AttackGrunt, Owner, false);
				}
				
				AnimationTimer = 0;
				m_animationController.Loop = false;
			}
			m_hasAttackAnimStarted = true;

			GameObject target = m_actionParams.CurrentAction.GetTarget();
			if (target != null)
			{
				m_attack.Enter(target);
			}
			else
			{
				m_attack.Enter(m_actionParams.CurrentAction.GetTargetPosition());
			}
		}
		protected virtual void PlayCastAudio()
		{
			WeaponAudioManager.Instance.PlaySwing(m_attack.WeaponOrigin, Owner);
		}
		protected virtual AttackBase GetAttack()
		{
			BaseAttackAction attackAction = m_actionParams.CurrentAction as BaseAttackAction;
			if (attackAction != null)
			{
				return attackAction.Attack;
			}
			return null;
		}
		protected virtual int GetAttackAnimation()
		{
			return m_attack.AttackVariation.Index;
		}
		protected virtual bool TriggersRecovery()
		{
			return true;
		}
		protected virtual void EnterRecovery()
		{
			m_attack.EnterRecovery();
		}
		private void AdjustAttackTargetLocation()
		{
			// Only attacks not needing a hit object, with a non-cone AOE and no forced target, get
			// their location adjusted.
			if (m_attack.AttackData.RequiresHitObject)
			{
				return;
			}

			GameData.AttackAOEGameData attackAOEGameData = m_attack.AttackData.GetAttackAOEGameData();
			if (attackAOEGameData != null &&
				!attackAOEGameData.IsCone &&
				!attackAOEGameData.HasForcedTarget)
			{
				Vector3 adjustedTargetIntersectionLocation;
				if (attackAOEGameData.GetAdjustedTargetLocation(m_aiController, m_actionParams.CurrentAction, out adjustedTargetIntersectionLocation))
				{
					m_attack.OverrideTargetLocation(adjustedTargetIntersectionLocation);
				}
			}
		}
	}
}
