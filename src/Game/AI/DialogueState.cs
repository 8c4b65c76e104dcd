/*
 * Keeps an NPC in a conversation. On entry it subscribes to the AIController's
 * conversation-animation event and applies the params' initial animation. Each update it may face
 * the user, and it finishes once the conversation is no longer active. On exit it unsubscribes and
 * resets the dialogue variation.
 */
using UnityEngine;
using Onyx;


namespace Game.AI
{
	/// <summary>
	/// Dialogue action executes conversations
	/// </summary>
	public class DialogueState : AIState
	{
		protected AIController						m_aiController			= null;
		protected AnimationController				m_animController		= null;
		protected DialogueParams					m_dialogueParams		= null;
		protected float				                m_timer                 = 0;
		/// <summary>
		/// The node the last animation was applied on; when the conversation's node differs, Update
		/// resets the variation.
		/// </summary>
		protected int								m_currentNodeID			= 0;

		public override void Reset()
		{
			base.Reset();

			m_aiController			= null;
			m_animController		= null;
			m_dialogueParams		= null;
			m_timer                 = 0;
		}

		public override void OnEnter()
		{
			base.OnEnter();

			m_aiController			= Owner.GetComponent<AIController>();
			m_animController		= Owner.GetComponent<AnimationController>();
			m_dialogueParams        = m_params as DialogueParams;

			if(   m_dialogueParams.Conversation == null ) // Null, abort to avoid freezing NPC
			{
				m_isStateFinished	= true;
			}

			if( m_aiController )
			{
				// Paired with the unsubscribe in OnExit.
				m_aiController.OnConversationAnimation	+= OnConversationAnimation;
			}

			// Applies the initial animation directly, which also records the current node.
			OnConversationAnimation( m_dialogueParams.DesiredAnimation );
		}

		public override void OnFirstUpdate()
		{
			base.OnFirstUpdate();
		}

		public override void Update()
		{
			base.Update();

			if( !m_isStateFinished )
			{
				if( m_aiController != null && m_dialogueParams.FaceUser )
				{
					m_aiController.FaceTarget( m_dialogueParams.GetTargetObject() );
				}

				if( m_dialogueParams.Conversation != null )
				{
					if( !ConversationManager.Instance.IsConversationActive( m_dialogueParams.Conversation ) )
					{
						m_isStateFinished		= true;
					}

					// m_currentNodeID changes only in OnConversationAnimation, so the variation
					// stays at 0 until the next animation event records the new node.
					if( m_dialogueParams.Conversation.CurrentNodeID != m_currentNodeID && m_animController != null )
					{ // We've moved to a new node in the tree, reset our variations.
						m_animController.DialogueVariation	= 0;
					}
				}
			}
		}

		public override void OnExit()
		{
			base.OnExit();

			if( m_aiController )
			{
				m_aiController.OnConversationAnimation	-= OnConversationAnimation;
			}

			if( m_animController )
			{
				m_animController.DialogueVariation	= 0;
			}
		}

		private void OnConversationAnimation( int variation )
		{
			if( m_animController != null )
			{
				m_animController.DialogueVariation	= variation;
			}

			if( m_dialogueParams.Conversation != null )
			{
				m_currentNodeID			= m_dialogueParams.Conversation.CurrentNodeID;
			}
		}
	}
}
