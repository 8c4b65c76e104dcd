/*
 * AI parameters whose position, target, radius and line-of-sight answers all come from the Action
 * in CurrentAction. When no action is set they fall back to zero, null or the base class. The
 * params also carry the current attack and a miss flag.
 */
using UnityEngine;


using Game.GameData;

namespace Game.AI
{
    public class ActionParams : Onyx.AIParams
    {
        public Action CurrentAction = null;
        public AttackBase CurrentAttack = null;
        public bool IsMiss = false;

        public override void Reset()
        {
            base.Reset();

            // Reset only drops the reference; FreeActions is the call that passes the action to
            // AIBehaviorManager.FreeAction before clearing it.
            CurrentAction = null;
            CurrentAttack = null;
            IsMiss = false;
        }

        public void FreeActions()
        {
            if (CurrentAction != null)
            {
                AIBehaviorManager.FreeAction(CurrentAction);
            }
            CurrentAction = null;
        }

        public override Vector3 GetPosition()
        {
            if (CurrentAction != null)
            {
                return CurrentAction.GetTargetPosition();
            }
            return Vector3.zero;
        }

        public override void SetPosition(Vector3 position)
        {
            if ( CurrentAction != null )
            {
                // Moves the action to a fixed point. This also clears its target object and, with
                // the default flag, leaves the attack's target location unchanged.
                CurrentAction.SetTargetPosition( position );
            }
        }

        /// <summary>
        /// Returns the action's target, or null when there is no action.
        /// </summary>
        public override GameObject GetTargetObject()
        {
            if (CurrentAction != null)
            {
                return CurrentAction.GetTarget();
            }
            return null;
        }

        public override float GetRadius()
        {
            if (CurrentAction != null)
            {
                // The action's arrival distance serves as the radius, for example 0.1 for a base
                // Action.
                return CurrentAction.GetArrivalDistance();
            }
            return base.GetRadius();
        }

        public override bool RequiresLOS
        {
            get
            {
                if (CurrentAction != null)
                {
                    return CurrentAction.RequiresLOS;
                }
                return base.RequiresLOS;
            }
        }

        // Debugging
        public override string GetDebugText() { return "Action - " + (CurrentAction != null ? CurrentAction.GetDebugText() : "None"); }
    }
}
