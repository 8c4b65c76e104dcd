/*
 * Scene singleton holding default riposte and disengagement effect prefabs.
 */
using UnityEngine;

namespace Game
{
    public class AttackData : Onyx.SingletonBehavior<AttackData>
    {
        public GameObject DefaultRiposteFx;
        public GameObject DefaultDisengagementFx;
    }
}
