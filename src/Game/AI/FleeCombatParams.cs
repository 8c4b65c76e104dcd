/*
 * Position-and-radius parameters with a min/max distance range, a flag to skip movement, and an
 * optional teleport Action.
 */
using UnityEngine;


namespace Game.AI
{
    public class FleeCombatParams : Onyx.AIPositionRadiusParams
    {
        public Action TeleportAction = null;
        public float MinDistance = 0.0f;
        public float MaxDistance = 0.0f;
        public bool SkipMovement = false;

        public override void Reset()
        {
            TeleportAction = null;
            MinDistance = 0.0f;
            MaxDistance = 0.0f;
            SkipMovement = false;

            base.Reset();
        }

        public void FreeActions()
        {
            // Passes the teleport action to AIBehaviorManager.FreeAction before clearing it; Reset
            // only drops the reference.
            if (TeleportAction != null)
            {
                AIBehaviorManager.FreeAction(TeleportAction);
            }
            TeleportAction = null;
        }
    }
}
