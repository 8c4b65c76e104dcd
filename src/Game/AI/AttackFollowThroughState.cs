using System;
using UnityEngine;
using Onyx;

namespace Game.AI
{
	/// <summary>
	/// Once the follow through state is entered the attack animation will play all the way
	/// through
	/// </summary>
	public class AttackFollowThroughState : AIState
	{
		AnimationController m_animController;
		CharacterStats m_characterStats;
		AttackBase m_attack;
		bool m_shouldReturnToIdle;

		public AttackFollowThroughState() { }

		public override void Reset()
		{
			base.Reset();
			m_animController = null;
			m_characterStats = null;
			m_attack = null;
			m_shouldReturnToIdle = false;
		}
		public override void OnEnter()
		{
			m_animController = Owner.GetComponent<AnimationController>();
			m_characterStats = Owner.GetComponent<CharacterStats>();
			ActionParams actionParams = ParentBehavior.AIParams as ActionParams;
			if(actionParams != null)
			{
				m_attack = actionParams.CurrentAttack;
			}
			if(m_animController != null)
			{
				m_animController.OnEventVFX += OnEventVFX;
				m_animController.OnEventClearVFX += OnEventClearVFX;
			}
		}
		public override void OnExit()
		{
			if (m_animController != null)
			{
				m_animController.OnEventVFX -= OnEventVFX;
				m_animController.OnEventClearVFX -= OnEventClearVFX;
				// Only an interrupted follow-through cancels the action; a finished one leaves the
				// animation alone.
				if (!m_isStateFinished)
				{
					m_animController.CancelAction();
				}
			}
			if (m_attack != null)
			{
				m_attack.ClearAllAnimEventVFX();
			}
			// Weapon slots are shown again on every exit.
			Equipment equipment = Owner.GetComponent<Equipment>();
			if (equipment != null)
			{
				equipment.ShowSlot(GameData.EquipmentSlot.PrimaryWeapon);
				equipment.ShowSlot(GameData.EquipmentSlot.SecondaryWeapon);
			}
		}
		/// <summary>
		/// Ends once idle plays after the attack ends, or early once recovery has run out, firing
		/// CancelLastAttack so other animations can cut in.
		/// </summary>
		public override void Update()
		{
			if (!m_isStateFinished)
			{
				if (m_shouldReturnToIdle && m_animController.IsPlayingIdle)
				{
					m_isStateFinished = true;
				}
				else if (!m_animController.IsPlayingAnimation(GameData.AnimationType.Attack, m_attack.AttackVariation))
				{
					m_animController.ClearCurrentAnimation();
					m_shouldReturnToIdle = true;
				}
				else if (m_characterStats && m_characterStats.RecoveryTimer <= 0f)
				{
					// The character is no longer in attack recovery so we can bail and allow things like animation canecling occur
					m_animController.ClearCurrentAnimation();
					m_animController.PlayTrigger(AnimationController.AnimationTrigger.CancelLastAttack);
					m_isStateFinished = true;
				}
			}
		}
        /// <summary>
        /// This needs to inherit false to avoid an exploit in the AIPlayerControlState.OnExit. We enter an attack
        /// state when the target is still in view but by the time the user can next cancel the target is gone. The state
        /// then exits and the AIPlayerController doesn't know to automatically wander off.
        /// </summary>
		public override bool CanBehaviorBeCancelledByUser()
		{
			return false;
		}
		private void OnEventVFX(object index, System.EventArgs e)
		{
			if (m_attack != null)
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
	}
}
