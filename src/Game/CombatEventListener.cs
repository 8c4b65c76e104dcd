/*
 * Base component that receives combat events relayed by CombatEventManager and forwards each one
 * to a ScriptEvent on the same object. It adds itself to the manager's listener list when enabled
 * and removes itself when disabled. If the manager instance does not exist at that moment, the
 * call is skipped, and the listener hears nothing until it is enabled again. Subclasses override
 * ExecuteSecript and call the base to keep the forwarding.
 */
using UnityEngine;
using Onyx;

namespace Game
{
    [ScriptEventType(ScriptEvent.ScriptEvents.OnEncounterStartCombat,
        ScriptEvent.ScriptEvents.OnEncounterEnd,
        ScriptEvent.ScriptEvents.OnFriendlyDeath,
        ScriptEvent.ScriptEvents.OnHostileDeath,
        ScriptEvent.ScriptEvents.OnFriendlyGibbed,
        ScriptEvent.ScriptEvents.OnHostileGibbed,
        ScriptEvent.ScriptEvents.OnFriendlySpellCast,
        ScriptEvent.ScriptEvents.OnHostileSpellCast,
        ScriptEvent.ScriptEvents.OnFriendlyKnockout)]
    public class CombatEventListener : OnyxBehavior
    {
        private ScriptEvent scriptEvent;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            // Cached once; if the object has no ScriptEvent, events are still received but not
            // forwarded.
            scriptEvent = GetComponent<ScriptEvent>();
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            if (CombatEventManager.Instance != null)
            {
                CombatEventManager.Instance.RegisterListener(this);
            }
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();
            if (CombatEventManager.Instance != null)
            {
                CombatEventManager.Instance.UnregisterListener(this);
            }
        }

        public virtual void ExecuteSecript(ScriptEvent.ScriptEvents evnt)
        {
            if (scriptEvent != null)
            {
                scriptEvent.ExecuteScript(evnt);
            }
        }
    }
}
