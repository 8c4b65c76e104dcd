/*
 * Limits how often and how recently an action can be used. BeginCooldown stamps Time.time and
 * counts one use. HasUsesLeft treats a maxUses of zero or less as unlimited.
 */
using UnityEngine;


namespace Game.AI
{
    public class ActionCooldown
    {
        private int m_maxUses;
        private float m_cooldownTime;

        private int m_useCount;
        private float m_lastUseTime;

        public bool HasUsesLeft { get { return m_maxUses <= 0 || m_useCount < m_maxUses; } }
        /// <summary>
        /// Example: with a cooldown of 5 and a use at time 10, InCooldown is true at 13 and false
        /// at 15. A last-use time of zero means no use has been recorded.
        /// </summary>
        public bool InCooldown { get { return m_cooldownTime > float.Epsilon && m_lastUseTime > float.Epsilon && Time.time - m_lastUseTime < m_cooldownTime; } }

        public int UseCount { get { return m_useCount; } }

        public void Init(int maxUses, float cooldownTime)
        {
            // Reset clears only the counters, so the new limits are assigned after it.
            Reset();

            m_maxUses = maxUses;
            m_cooldownTime = cooldownTime;
        }

        public void Reset()
        {
            m_useCount = 0;
            m_lastUseTime = 0;
        }

        public void BeginCooldown()
        {
            m_lastUseTime = Time.time;
            ++m_useCount;
        }
    }
}
