/*
 * Flee parameters: where to run (a Waypoint or a guard's Faction), the enemy and its last seen
 * position, three flags for when to ask for help, and a TimerParams that paces intermittent
 * requests. GetTargetObject and the debug text both prefer the guard over the waypoint.
 */
using UnityEngine;


namespace Game.AI
{
    public class FleeParams : Onyx.AIPositionRadiusParams
    {
        public FleeParams()
        {
            Waypoint = null;
            Guard = null;
            Enemy = null;
            LastSeenEnemyPosition = Vector3.zero;
            PerformRequestHelpImmediately = false;
            PerformRequestHelpIntermittently = false;
            PerformRequestHelpOnArrival = false;
            RequestHelpTimer = null;
        }
        public override void Reset()
        {
            base.Reset();
            Waypoint = null;
            Guard = null;
            Enemy = null;
            LastSeenEnemyPosition = Vector3.zero;
            PerformRequestHelpImmediately = false;
            PerformRequestHelpIntermittently = false;
            PerformRequestHelpOnArrival = false;
            RequestHelpTimer = null;
        }

        public override GameObject GetTargetObject()
        {
            // When both are set the guard wins, so the waypoint is ignored while Guard is
            // non-null. With neither set the result is null.
            if (Guard != null)
            {
                return Guard.gameObject;
            }
            else if (Waypoint != null)
            {
                return Waypoint.gameObject;
            }

            return null;
        }

        public void UpdateRequestHelpTimer()
        {
            // The three timer methods forward to RequestHelpTimer, which the constructor and Reset
            // set to null, so a timer must be assigned before any of them is called.
            RequestHelpTimer.UpdateTimer();
        }
        public void ResetRequestHelpTimer()
        {
            RequestHelpTimer.ResetTimer();
        }
        public bool IsTimeToRequestHelp()
        {
            return RequestHelpTimer.IsTime();
        }

        // Debugging
        public override string GetDebugText()
        {
            if (Guard != null)
            {
                return base.GetDebugText() + "\nGuard - " + Guard.name;
            }
            else if (Waypoint != null)
            {
                return base.GetDebugText() + "\nWaypoint - " + Waypoint.name;
            }
            return base.GetDebugText();
        }

        public Waypoint Waypoint;
        public Faction Guard;
        public GameObject Enemy;
        public Vector3 LastSeenEnemyPosition;
        public bool PerformRequestHelpImmediately;
        public bool PerformRequestHelpIntermittently;
        public bool PerformRequestHelpOnArrival;
        public TimerParams RequestHelpTimer;
    }
}
