/*
 * Keeps a character standing still and facing its target. OnEnter caches the animation and AI
 * controllers and stops the mover. Each Update clears any requested animation and faces the
 * target. While paused, only the facing runs.
 */
using Game.GameData;
using UnityEngine;

namespace Game.AI
{
    public class WaitState : AIState
    {
        AnimationController     m_animController;
        AIController            m_aiController;

        public WaitState() {}

        public override void Reset()
        {
            base.Reset();
            m_animController = null;
            m_aiController = null;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            m_animController = Owner.GetComponent<AnimationController>();
            m_aiController = Owner.GetComponent<AIController>();

            Mover mover = Owner.GetComponent<Mover>();
            if (mover != null)
            {
                mover.Stop();
            }
        }

        public override void Update()
        {
            // Don't allow shoddy-to-Shoddy transition because that causes a pop in the head position
            if (m_animController != null && m_animController.DesiredAnimationType != AnimationType.None)
            {
                // This runs every frame, so the character is always returned to no animation while
                // waiting.
                m_animController.ClearCurrentAnimation();
            }

            FaceTarget();
        }

        public override void UpdateWhenPaused()
        {
            FaceTarget();
        }

        void FaceTarget()
        {
            // A target object takes priority over a target position.
            if (m_params.GetTargetObject() != null)
            {
                m_aiController.FaceTarget(m_params.GetTargetObject());
            }
            else
            {
                Vector3 pt = m_params.GetPosition();
                // A position at the world origin counts as no target and is not faced.
                if (pt.sqrMagnitude > float.Epsilon)
                {
                    m_aiController.FaceTarget(pt);
                }
            }
        }
    }
}
