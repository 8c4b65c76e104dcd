/*
 * Uses a Usable object or walks to a Waypoint. SetUseObject looks up both components on the
 * object, and every query checks the Usable first, so an object with both is treated as a Usable.
 * A Waypoint alone is always valid; a Usable is valid only while IsUsable holds.
 */
using UnityEngine;

using OEIFormats.FlowCharts;

using Game.AI;
using Game.GameData;

using Onyx;

namespace Game.AI
{
    public class UseObjectAction : Action
    {
        public Usable Usable { get { return m_usable; } }
        public Waypoint Waypoint { get { return m_waypoint; } }

        private Usable m_usable;
        private Waypoint m_waypoint;

        public UseObjectAction() { }

        public override ActionType GetActionType()
        {
            if (m_usable != null)
            {
                return ActionType.UseObject;
            }
            else if (m_waypoint != null)
            {
                return ActionType.UseWaypoint;
            }
            return ActionType.None;
        }

        public override void Reset()
        {
            base.Reset();
            m_usable = null;
            m_waypoint = null;
        }

        public override bool IsReady()
        {
            return true;
        }

        public override bool IsHostileAction()
        {
            // Never hostile and always ready; only the validity check depends on the object.
            return false;
        }
        public override bool IsValid()
        {
            if (m_usable != null)
            {
                return m_usable.IsUsable;
            }
            else if (m_waypoint != null)
            {
                return true;
            }
            return false;
        }

        public void SetUseObject(GameObject useObject)
        {
            // Both fields are overwritten, each one null when its component is missing, so an
            // object with neither leaves the action invalid and of type None. The object itself
            // must not be null.
            m_usable = useObject.GetComponent<Usable>();
            m_waypoint = useObject.GetComponent<Waypoint>();
        }

        // Debugging
        public override string GetDebugName()
        {
            if ( m_usable != null )
            {
                return m_usable.name;
            }
            else if ( m_waypoint != null )
            {
                return m_waypoint.name;
            }
            return "Invalid Use Object";
        }
        public override string GetDebugText()
        {
            if ( m_usable != null )
            {
                // The Usable line also includes its type, through
                // GameUtilities.GetDebugNameAndType.
                return "Usable - " + GameUtilities.GetDebugNameAndType( m_usable ) + "\n" + base.GetDebugText();
            }
            else if ( m_waypoint != null )
            {
                return "Waypoint - " + m_waypoint.name + "\n" + base.GetDebugText();
            }
            return "Use Object - None\n" + base.GetDebugText();
        }
    }
}
