/*
 * Singleton hub that turns character outcomes, and combat start and end, into
 * ScriptEvent.ScriptEvents values and broadcasts them. Callers report a downed, dead or gibbed
 * character or a spell caster. The character's Faction relationship to the player picks the
 * hostile or friendly event, and a character with no Faction produces no event. While enabled, it
 * subscribes to GameState's combat start and end. Each broadcast first reaches every registered
 * CombatEventListener and then fires OnCombatEvent with the source object.
 */
using UnityEngine;
using System;
using Onyx;
using Game;
using System.Collections.Generic;
using Game.GameData;

namespace Game
{
    public class CombatEventManager : SingletonBehavior<CombatEventManager>
    {
        /// <summary>
        /// Raised after all listeners have run; the GameObject is the character involved, or null
        /// for encounter start and end.
        /// </summary>
        public OnyxEvent<ScriptEvent.ScriptEvents, GameObject> OnCombatEvent = new OnyxEvent<ScriptEvent.ScriptEvents, GameObject>();

        /// <summary>
        /// Filled by the listeners themselves on enable. List.Add does not check for duplicates, so
        /// a listener registered twice gets each event twice, and Remove takes out only one copy.
        /// </summary>
        private List<CombatEventListener> listeners = new List<CombatEventListener>();

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            GameState.OnCombatStart.Subscribe(OnCombatStart);
            GameState.OnCombatEnd.Subscribe(OnCombatEnd);
        }

        protected override void OnyxDisable()
        {
            base.OnyxDisable();

            // Pairs with the subscriptions in OnyxEnable so that a disabled manager no longer
            // broadcasts combat start and end.
            GameState.OnCombatStart.UnsubscribeSafe(OnCombatStart);
            GameState.OnCombatEnd.UnsubscribeSafe(OnCombatEnd);
        }

        public void RegisterListener(CombatEventListener listener)
        {
            listeners.Add(listener);
        }

        public void UnregisterListener(CombatEventListener listener)
        {
            listeners.Remove(listener);
        }

        void BroadcastEvent(ScriptEvent.ScriptEvents evnt, GameObject source)
        {
            // Destroyed Unity listeners compare equal to null and are skipped. A copy is walked, so
            // a listener that registers or unregisters during the loop does not change it.
            foreach (CombatEventListener listener in listeners.ToArray())
            {
                if (listener != null)
                {
                    listener.ExecuteSecript(evnt);
                }
            }
            OnCombatEvent.Trigger(evnt, source);
        }

        public void OnCharacterDowned(GameObject victim)
        {
            Faction faction = ComponentUtils.GetComponent<Faction>(victim);
            if (faction != null)
            {
                // Only Hostile counts as hostile; every other relationship takes the friendly
                // branch.
                if (faction.GetRelationshipToPlayer() == Relationship.Hostile)
                {
                    // A downed hostile is reported as OnHostileDeath, while a downed non-hostile
                    // is reported as OnFriendlyKnockout.
                    BroadcastEvent(ScriptEvent.ScriptEvents.OnHostileDeath, victim);
                }
                else
                {
                    BroadcastEvent(ScriptEvent.ScriptEvents.OnFriendlyKnockout, victim);
                }
            }
        }

        public void OnCharacterDeath(GameObject victim)
        {
            Faction faction = ComponentUtils.GetComponent<Faction>(victim);
            if (faction != null)
            {
                if (faction.GetRelationshipToPlayer() == Relationship.Hostile)
                {
                    BroadcastEvent(ScriptEvent.ScriptEvents.OnHostileDeath, victim);
                }
                else
                {
					 BroadcastEvent(ScriptEvent.ScriptEvents.OnFriendlyDeath, victim);
                }
            }
        }

        public void OnCharacterGibbed(GameObject victim)
        {
            Faction faction = ComponentUtils.GetComponent<Faction>(victim);
            if (faction != null)
            {
				if (faction.GetRelationshipToPlayer() == Relationship.Hostile)
                {
                	BroadcastEvent(ScriptEvent.ScriptEvents.OnHostileGibbed, victim);
                }
                else
                {
                    BroadcastEvent(ScriptEvent.ScriptEvents.OnFriendlyGibbed, victim);
                }
            }
        }

        public void OnSpellCast(GameObject caster)
        {
            Faction faction = ComponentUtils.GetComponent<Faction>(caster);
            if (faction != null)
            {
                if (faction.GetRelationshipToPlayer() == Relationship.Hostile)
                {
                     BroadcastEvent(ScriptEvent.ScriptEvents.OnHostileSpellCast, caster);
                }
                else
                {
                     BroadcastEvent(ScriptEvent.ScriptEvents.OnFriendlySpellCast, caster);
                }
            }
        }

        void OnCombatStart()
        {
			// No character is involved, so the source handed to OnCombatEvent is null.
			BroadcastEvent(ScriptEvent.ScriptEvents.OnEncounterStartCombat, null);
        }

        void OnCombatEnd()
        {
			BroadcastEvent(ScriptEvent.ScriptEvents.OnEncounterEnd, null);
        }
    }
}
