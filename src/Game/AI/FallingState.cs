using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.AI
{
    /// <summary>
    /// AI State - Unit that has been knocked into the air by an impact
    ///            Unit will get additional impulses that must stop before
    ///            it drops down to the next state.
    /// </summary>
    public class FallingState : AIState
    {
        // Private Variables
        //=================================================================================
        private AnimationController m_animationController;
        private AIController m_aiController;
        private Faction m_faction;
        private Mover m_mover;
        private Transform m_skeleton;
        /// <summary>
        /// Gravity is in units per second squared and drives both the launch arc in
        /// CalculateMovement and the per-frame fall in UpdatePosition.
        /// </summary>
        private float m_gravity = 20.0f;
        private Vector3 m_velocity = Vector3.zero;


        // Protected Variables
        //=================================================================================
        protected float m_launchVelocity;



        // Constructor
        //=================================================================================

        /// <summary>
        /// Reset
        /// </summary>
        public override void Reset()
        {
            m_animationController = null;
            m_aiController        = null;
            m_faction             = null;
            m_mover               = null;
            m_skeleton            = null;
            m_velocity            = Vector3.zero;
            m_launchVelocity      = 0.0f;

            base.Reset();
        }

        /// <summary>
        /// This animation reaction type will play when this state is entered
        /// </summary>
        public virtual ReactionType GetReactionType()
        {
            return ReactionType.Knockdown; 
        }



        /// <summary>
        /// On entering the state, mark the character as busy, find the skeleton
        /// and compute the launch motion
        /// </summary>
        public override void OnEnter()
        {
            m_animationController = Owner.GetComponent<AnimationController>();
            m_aiController        = Owner.GetComponent<AIController>();
            m_faction             = Owner.GetComponent<Faction>();
            m_mover               = Owner.GetComponent<Mover>();

            // The character stays busy while airborne, and OnExit clears the flag again.
            m_aiController.IsBusy = true;
            m_faction.HideUIInfo = true;

            m_mover.enabled = true;
            // A child named "ModelVisuals" is preferred; the skeleton search is only the fallback,
            // and without either the state ends at once.
            m_skeleton = Owner.transform.Find("ModelVisuals");
            if (m_skeleton == null)
            {
                m_skeleton = GameUtilities.FindSkeletonTransform(Owner);
            }

            if (m_skeleton != null)
            {
                // Rotation is cleared before CalculateMovement reads the skeleton position, so the
                // arc starts from an upright model.
                m_skeleton.localRotation = Quaternion.identity;
                CalculateMovement();
            }
            else
            {
                UIDebug.LogOnScreenWarning(Owner + " does not have a proper skeleton, aborting falling state.", UIDebug.Department.Animation, 10f);
                m_isStateFinished = true;
            }

            if (m_animationController)
            {
                m_animationController.PlayReaction(GetReactionType());
                m_animationController.Loop = true;
            }
        }

        /// <summary>
        /// Cleans up after the state
        /// </summary>
        public override void OnExit()
        {
            m_aiController.IsBusy  = false;
            m_faction.HideUIInfo = false;

            m_mover.enabled         = true;

            if (m_skeleton != null)
            {
                m_skeleton.localPosition = Vector3.zero;
                m_skeleton.localRotation = Quaternion.identity;
                m_skeleton.localScale    = Vector3.one;
            }
            if (m_animationController)
            {
                m_animationController.ClearReactions();
            }
        }

        /// <summary>
        /// Update this state
        /// </summary>
        public override void Update()
        {
            UpdatePosition();
        }

        /// <summary>
        /// Updates the movement of the model
        /// </summary>
        public void UpdatePosition()
        {
            if (m_skeleton != null)
            {
                // Update gravity
                m_velocity.y += -m_gravity * Time.deltaTime;


                // Update position
                m_skeleton.position += m_velocity * Time.deltaTime;

                Vector3 model = m_skeleton.position;

                // If we've passed into the ground plane we're done
                if (model.y <= Owner.transform.position.y)
                {
                    m_isStateFinished = true;
                }
            }
        }

        /// <summary>
        /// Computes the initial height that the unit needs to be knocked off the ground
        /// and how to get it there
        /// </summary>
        public void CalculateMovement()
        {
            // Time to get to the apex of the jump
            float time = m_launchVelocity / m_gravity;

            // Height from the jump per Newton's Law y = v0*t + (.5 * a * t * t)
            float jumpHeight = m_launchVelocity * time + 0.5f * (-m_gravity * time * time);

            // Height of model, plus over-shoot to apex of jump
            float height = jumpHeight + (m_skeleton.position.y - Owner.transform.position.y);

            // A zero or negative launch velocity with the model at or below the root gives no arc,
            // so the state ends here instead of dividing by a zero fall time later.
            if (height <= 0.0f)
            {
                m_isStateFinished = true;
                return;
            }

            // Distance up plus down
            // d = vi*t + .5*a*t*t
            // t = sqrt(d/(1/2a)
            float fallTime = Mathf.Sqrt(2.0f * height / m_gravity);

            float duration = time + fallTime;

            // Compute distance to move, constant velocity to make adding time non-linear
            Vector3 displacement = Owner.transform.position - m_skeleton.position;

            m_velocity          = displacement / duration;
            // The vertical part is replaced by the launch speed; gravity in UpdatePosition then
            // shapes the arc.
            m_velocity.y        = m_launchVelocity;
        }
    }
}
