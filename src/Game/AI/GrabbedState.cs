using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Character that is being grabbed in a grapple or combo
    /// </summary>
    public class GrabbedState : AIState
    {
        // Private Variables
        //=================================================================================
        private AnimationController m_animationController;
        private AIController m_aiController;
        private Faction m_faction;
        private Mover m_mover;
        private Transform m_skeleton;
        private Transform m_attachTransform;
        private Transform m_parentTransform;
        private AttackGrapple m_attack;
        


        // Constructor
        //=================================================================================

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            m_animationController = null;
            m_aiController = null;
            m_faction = null;
            m_mover = null;
            m_skeleton = null;
            m_attachTransform = null;
            m_parentTransform = null;
            m_attack = null;

            base.Reset();
        }


        /// <summary>
        /// On entering the state, stop the mover component so any navigation instructions
        /// do not interfere with event-driven motion 
        /// </summary>
        public override void OnEnter()
        {
            GrabbedParams grabbedParams = ParentBehavior.AIParams as GrabbedParams;
            m_attack                    = grabbedParams.Attack;

            m_animationController = Owner.GetComponent<AnimationController>();
            m_aiController = Owner.GetComponent<AIController>();
            m_faction = Owner.GetComponent<Faction>();
            m_mover = Owner.GetComponent<Mover>();

            m_aiController.IsBusy = true;
            // The UI info is hidden while the character is held and shown again in OnExit.
            m_faction.HideUIInfo = true;

            // The mover stays off so navigation does not fight the attachment; OnExit turns it
            // back on.
            m_mover.enabled = false;
            m_parentTransform = m_attack.GetLaunchTransform();
            m_skeleton = Owner.transform.Find("ModelVisuals");
            if (m_skeleton == null)
            {
                m_skeleton = GameUtilities.FindSkeletonTransform(Owner);
            }

            m_attachTransform = m_attack.GetHitTransform(Owner);

            // Attaching once on enter puts the model in place before the first Update.
            UpdateAttachment();

            if (m_animationController)
            {
                m_animationController.PlayReaction(ReactionType.PickedUp);
                m_animationController.Loop = true;
            }

            base.OnEnter();
        }

        /// <summary>
        /// Cleans up after the state
        /// </summary>
        public override void OnExit()
        {
            m_aiController.IsBusy = false;
            m_faction.HideUIInfo = false;

            m_mover.enabled         = true;


            if (m_animationController)
            {
                m_animationController.Loop = false;
            }


            if (m_skeleton != null)
            {
                m_skeleton.localPosition = Vector3.zero;
                m_skeleton.localRotation = Quaternion.identity;
                m_skeleton.localScale    = Vector3.one;
            }

            GrabbedParams grabbedParams = ParentBehavior.AIParams as GrabbedParams;
            if (grabbedParams.Interrupted)
            {
                // An interrupted grab is given a one-second duration.
                grabbedParams.Duration = 1.0f;
            }

            base.OnExit();
        }

        /// <summary>
        /// Update this state
        /// </summary>
        public override void Update()
        {
            base.Update();

            UpdateAttachment();
        }



        /// <summary>
        /// Updates the attachment to the attack launch transform
        /// </summary>
        public void UpdateAttachment()
        {
            if (m_skeleton != null)
            {
                // Compute offset off the model from the attachment
                Vector3 offset = m_skeleton.position - m_attachTransform.position;
                m_skeleton.transform.position = m_parentTransform.position + offset;

                // Keep body straight
                m_skeleton.rotation = m_parentTransform.rotation;
            }
        }

        /// <summary>
        /// This state can be safely terminated whenever the parent prepares it for exit
        /// </summary>
        public override void PrepareForExit()
        {
            m_isStateFinished = true;
        }
    }
}
