/*
 * Schedule-following parameters holding a single mid-patrol Waypoint, which is null after
 * construction and after Reset.
 */
using UnityEngine;


namespace Game
{
    namespace AI
    {
        public class FollowScheduleParams : Onyx.AIParams
        {
            public FollowScheduleParams()
            {
                MidPatrolWaypoint = null;
            }
            public override void Reset()
            {
                MidPatrolWaypoint = null;
                base.Reset();
            }

            public Waypoint MidPatrolWaypoint;
        }
    }
}
