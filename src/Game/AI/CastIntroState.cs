/*
 * Runs the wind-up of an AI cast action. On the first update it takes the ability from the current
 * CastAction and reads from the state data whether this intro belongs to the secondary attack,
 * then defers to the attack-intro base. GetAttack picks whether the primary or the secondary
 * attack supplies the intro. The attack animation loops until the attack's loop time has elapsed,
 * the ability is cast at the hit frame, and OnExit reports a fizzle if the hit frame was never
 * reached. The AIController's InCastIntro flag is raised when the controller is looked up on first
 * update, and cleared on exit.
 */
using UnityEngine;

using GameData = Game.GameData;


namespace Game.AI
{
	public class CastIntroState : AttackIntroState
	{
		/// <summary>
		/// Taken from the current CastAction in OnFirstUpdate; stays null when the current action
		/// is some other type.
		/// </summary>
		GenericAbility		m_ability					= null;
		/// <summary>
		/// Seconds since the attack animation started, compared against m_animationLoopTime to
		/// decide when looping stops.
		/// </summary>
		float				m_stateDuration				= 0;
		float				m_animationLoopTime			= 0;
		/// <summary>
		/// True when the action carries a secondary attack as well as its primary one; such full
		/// attacks defer recovery and use the longer of the two recoveries.
		/// </summary>
		bool				m_isFullAttack				= false;
		/// <summary>
		/// Set from AICastIntroComponent: this intro plays the secondary attack rather than the
		/// primary.
		/// </summary>
		bool				m_isSecondaryAttack			= false;

		/// <summary>
		/// PlayCastAudio sets the first flag and the hit frame sets the second; begun but not
		/// complete at exit plays the end-cast-early audio.
		/// </summary>
		bool				m_beganCastAudio			= false;
		bool				m_castAudioComplete			= false;

		//-----------------------------------------------------------------------
		public GenericAbility	Ability { 	get{ return m_ability; } }

		//-----------------------------------------------------------------------
		public override void Reset()
		{
			base.Reset();

			m_ability				= null;
			m_stateDuration			= 0;
			m_animationLoopTime		= 0;
			m_beganCastAudio		= false;
			m_castAudioComplete		= false;
		}

		//-----------------------------------------------------------------------
		public override void OnFirstUpdate()
		{
			ActionParams actionParams = this.ParentBehavior.AIParams as ActionParams;

			if( actionParams != null )
			{
				CastAction action = actionParams.CurrentAction as CastAction;
				if( action != null )
				{
					m_ability			= action.Ability;
					m_isFullAttack		= (action.SecondaryAttack != null);
				}
			}

			// Both cast flags are set before base.OnFirstUpdate runs, so any override the base
			// calls during it already sees them.
			GameData.AICastIntroComponent intro = this.AIStateData.Component as GameData.AICastIntroComponent;
			m_isSecondaryAttack = intro.IsSecondaryAttack;

			// The controller is looked up only if none is held yet, and InCastIntro is raised only
			// on this lookup path.
			if( m_aiController == null )
			{
				m_aiController = this.Owner.GetComponent<AIController>();
				if( m_aiController != null )
				{
					m_aiController.InCastIntro = true;
				}
			}

			base.OnFirstUpdate();
		}

		//-----------------------------------------------------------------------
		public override void Update()
		{
			base.Update();

			// A combat-only ability ends the whole action, not just this state, once combat is
			// over.
			if( m_ability.GenericAbilityData.IsCombatOnly && !GameState.InCombat )
			{
				m_actionParams.CurrentAction.IsActionFinished	= true;
				m_isStateFinished		= true;
			}

			if( m_hasAttackAnimStarted )
			{
				m_stateDuration += Time.deltaTime;

				// Turning looping off lets the current cycle finish, which ends the state. With a
				// loop time of 1.5 s, the flag clears on the first frame where the accumulated
				// time reaches 1.5.
				if( m_stateDuration >= m_animationLoopTime && !m_isStateFinished && m_animationController.Loop )
				{
					m_animationController.Loop	= false;	// AIStates end when animation non-looping animation ends
				}
			}

			// Reports cast progress to the audio system every frame as a real-time parameter on
			// the owner.
			AbilityAudioManager.Instance.SetRTPCValue( Onyx.SingletonBehavior<GameAudioManager>.Instance.settingsData.AbilityAudioComponent.CastTimeParam, GetNormalizedProgress(), this.Owner );
		}

		//-----------------------------------------------------------------------
		protected override void AttackHitFrame()
		{
			// The ability side of the hit frame runs only for abilities that use the primary or
			// full attack. The action's empowered and shape values are copied onto the ability
			// just before it is cast.
			if ( m_ability != null && m_ability.UsePrimaryOrFullAttack )
			{
				// Update Ability Empowered/Shape Values
				CastAction action = m_actionParams.CurrentAction as CastAction;
				if (action != null)
				{
					m_ability.Empowered = action.IsEmpowered();
					m_ability.ShapeAdjust = action.GetShapeAdjustValue();
				}

				// Add Trigger back to weapon attack
				WeaponAttackAbility WA = m_ability as WeaponAttackAbility;
				if (WA != null && m_attack != null)
				{
					m_attack.TriggeringAbility = WA;
				}

				if ( m_isSecondaryAttack )
				{
					m_ability.IgnoreNextResourceCost = true;
				}

				m_ability.CastImmediately( m_actionParams.GetTargetObject() );
			}

			base.AttackHitFrame();

			// Marks the vocalization as finished, so OnExit does not play the early end-of-cast
			// audio.
			m_castAudioComplete = true;
		}

		//-----------------------------------------------------------------------
		protected override bool TriggersRecovery()
		{
			// Full Attacks need to wait until completed to end
			// All others operate like regular attacks
			return !m_isFullAttack || m_isSecondaryAttack;
		}

		//-----------------------------------------------------------------------
		protected override void EnterRecovery()
		{
			if (m_isFullAttack)
			{	// Full attacks need to RecoverOrFinish based of their longest duration
				CastAction action = m_actionParams.CurrentAction as CastAction;

				// Picks the recovery that lasts longer. With a primary of 0.8 s and a secondary of
				// 1.2 s, the secondary's recovery is entered, and on a tie the secondary is also
				// chosen because the test is strict.
				float tDuration = action.Attack.GetRecoveryDuration();
				if( tDuration > action.SecondaryAttack.GetRecoveryDuration() )
				{
					action.Attack.EnterRecovery();
				}
				else
				{
					action.SecondaryAttack.EnterRecovery();
				}
			}
			else
			{
				base.EnterRecovery();
			}
		}

		//-----------------------------------------------------------------------
		protected override void PlayCastAudio()
		{
			m_ability.PlayVocalization();

			m_beganCastAudio = true;
		}

		//-----------------------------------------------------------------------
		protected override void PlayAttackAnimation()
		{
			// Add Trigger back to weapon attack
			if ( m_ability != null && m_ability.UsePrimaryOrFullAttack )
			{
				WeaponAttackAbility WA = m_ability as WeaponAttackAbility;
				if (WA != null && m_attack != null)
				{
					m_attack.TriggeringAbility = WA;
				}
			}

			base.PlayAttackAnimation();

			// Zeroed after the base starts the animation, so loop timing counts from this
			// animation.
			m_stateDuration				= 0;
			if( m_attack != null )
			{
				m_animationLoopTime			= m_attack.GetAnimationLoopTime();
			}
			// Looping is forced on at the start; Update turns it off once the loop time passes.
			m_animationController.Loop	= true;
		}

		//-----------------------------------------------------------------------
		public override void OnExit()
		{
			if ( m_beganCastAudio && !m_castAudioComplete )
			{
				AbilityAudioManager.Instance.PlayEndCastEarly( m_ability, this.Owner );
			}

			if( !m_reachedHitFrame )		// Cast was cancelled
			{
				// No hit happened, so the trigger link set in PlayAttackAnimation is removed from
				// the weapon attack.
				if ( m_ability != null && m_ability.UsePrimaryOrFullAttack )
				{
					// Remove Trigger back to weapon attack
					WeaponAttackAbility WA = m_ability as WeaponAttackAbility;
					if (WA != null && m_attack != null)
					{
						m_attack.TriggeringAbility = null;
					}

					if( m_isSecondaryAttack )
					{	// Spawn into secondary attack's recovery?
						EnterRecovery();
					}
				}

				// Only active party members get the console message, built from string entry 3000
				// with the caster's and ability's names, and the fizzle effect.
				if( PartyManager.Instance.IsActivePartyMember( this.Owner ) )
				{
					Console.AddMessage( GuiStringTable.Format(3000, CharacterStatsUtility.NameColored(this.Owner), IDisplayNameUtilities.GetName(m_ability)), this.Owner );
					GameUtilities.FireVisualEffect( GameData.AbilitySettingsGameData.Instance.FizzleEffect, GameData.AbilitySettingsGameData.Instance.FizzleAttachPoint, GameData.EffectAttachMode.Attach, null, this.Owner.transform.position, 1.0f, this.Owner.transform.rotation, this.Owner, null, GameData.EffectMeshType.None, false );
				}
			}

			if( m_aiController != null )
			{
				m_aiController.InCastIntro = false;
			}

			base.OnExit();
		}

		//-----------------------------------------------------------------------
		protected override AttackBase GetAttack()
		{
			ActionParams actionParams = this.ParentBehavior.AIParams as ActionParams;

			if( actionParams != null )
			{
				CastAction action = actionParams.CurrentAction as CastAction;
				GameData.AICastIntroComponent intro = this.AIStateData.Component as GameData.AICastIntroComponent;
				if( action != null && intro != null )
				{
					// A secondary intro uses SecondaryAttack, and any other intro uses the primary
					// Attack. If the chosen attack is null, or the action is not a CastAction, the
					// base attack is returned; the primary is not tried as a fallback for a
					// secondary intro.
					if( intro.IsSecondaryAttack )
					{	// attempt to get intro from secondary attack
						if( action.SecondaryAttack != null )
						{
							return action.SecondaryAttack;
						}
					}
					else if( action.Attack != null )	// attempt to get intro from primary attack
					{
						return action.Attack;
					}
				}
			}

			return base.GetAttack();
		}
	}
}
