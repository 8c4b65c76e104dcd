/*
 * Cower state: the object to cower from and a countdown that keeps InCombat true.
 * ResetInCombatTimer loads the global CowerInCombatDuration, and each UpdateInCombatTimer call
 * subtracts the frame's deltaTime.
 */
using UnityEngine;


using Game.GameData;

namespace Game.AI
{
    public class CowerParams : TimerParams
    {
        public CowerParams()
        {
            m_target                 = null;
            m_inCombatTimer          = 0.0f;
        }
        public override void Reset()
        {
            m_target = null;
            m_inCombatTimer = 0.0f;
            base.Reset();
        }

        public override GameObject GetTargetObject()
        {
            return m_target;
        }
        public override void SetTargetObject( GameObject targetObject )
        {
            m_target = targetObject;
        }

        public void ResetInCombatTimer()
        {
            m_inCombatTimer = GlobalGameSettingsGameData.Instance.CowerInCombatDuration;
        }
        public void UpdateInCombatTimer()
        {
            // Example: a duration of 3 at 60 frames per second reaches zero after about 180
            // updates, and InCombat then turns false.
            m_inCombatTimer -= Time.deltaTime;
        }
        public override bool InCombat { get { return m_inCombatTimer > 0.0f; } }

        private GameObject m_target = null;
        private float m_inCombatTimer = 0f;
    }
}
