using UnityEngine;


namespace Game.AI
{
	/// <summary>
	/// Plays the drink animation and applies the potion's ability on the hit frame.
	/// </summary>
	public class ConsumePotionState : PlayAnimationHideState
	{
		ActionParams				m_actionParams		= null;
		ConsumeItemAction			m_consumeItemAction	= null;

		public override void Reset()
		{
			base.Reset();

			m_actionParams		= null;
			m_consumeItemAction	= null;
		}

		protected override Game.GameData.AnimationType GetAnimationType()
		{
			return Game.GameData.AnimationType.Attack;
		}

		protected override int GetVariation()
		{
			return m_consumeItemAction.AnimationVariation;
		}

		public override void OnFirstUpdate()
		{
			m_actionParams		= m_params as ActionParams;
			// Parameters that are not ActionParams end the state at once without animating.
			if( m_actionParams == null )
			{
				m_isStateFinished	= true;
				return;
			}

			m_consumeItemAction	= m_actionParams.CurrentAction as ConsumeItemAction;

			base.OnFirstUpdate();
		}

		protected override void OnHit()
		{
			// Check if ability was already triggered for this animation, don't want to trigger twice
			if( m_consumeItemAction.IsAbilityTriggered )
			{
				return;
			}
			m_consumeItemAction.IsAbilityTriggered	= true;

			AIController aiController		= this.Owner.GetComponent<AIController>();
			if( aiController != null )
			{	// Consumed item may have a cooldown, put it up
				// Cooldown is keyed by the action's decision tree and node, so this node cannot
				// pick the potion again at once.
				aiController.BeginCooldown( m_actionParams.CurrentAction.DecisionTreeID, m_actionParams.CurrentAction.NodeID );
			}

			if( m_consumeItemAction.Ability != null )
			{	// Activate ability this item is pointed to
				m_consumeItemAction.Ability.CastImmediately( this.Owner );
			}

			// I am complete
			m_actionParams.CurrentAction.IsActionFinished	= true;
			m_isStateFinished				= true;
		}
	}
}
