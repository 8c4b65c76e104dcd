/*
 * Carries the data of one combat interaction: optional damage, attacker, victim, a destination
 * point, free-form custom data, and a Handled flag that starts false. Constructors that take a
 * victim copy its position into Destination, while the others take an explicit point.
 */
using System;
using UnityEngine;

namespace Game
{
    public class CombatEventArgs : EventArgs
    {
        /// <summary>
        /// Shared instance with no attacker, victim or damage, so its Destination stays
        /// Vector3.zero.
        /// </summary>
        public static readonly CombatEventArgs Empty = new CombatEventArgs(null, null);
		
        public DamageInfo Damage;
        public GameObject Attacker;
        public GameObject Victim;
        public Vector3 Destination;
        public object CustomData;
        public bool Handled;

        public CombatEventArgs(GameObject attacker, GameObject victim)
        {
            Attacker = attacker;
            Victim = victim;
            if(victim != null)
            {
                Destination = victim.transform.position;
            }
            Handled = false;
        }

        public CombatEventArgs(GameObject attacker, Vector3 destination)
        {
            Attacker = attacker;
            Destination = destination;
            Handled = false;
        }

        public CombatEventArgs(DamageInfo info, GameObject attacker, GameObject victim)
        {
            Damage = info;
            Attacker = attacker;
            Victim = victim;
            // Uses Unity's bool conversion, so a null or destroyed victim yields Vector3.zero.
            Destination = !victim ? Vector3.zero : victim.transform.position;
            Handled = false;
        }

        public CombatEventArgs(DamageInfo info, GameObject attacker, Vector3 destination)
        {
            Damage = info;
            Attacker = attacker;
            Victim = null;
            Destination = destination;
            Handled = false;
        }
    }
}
