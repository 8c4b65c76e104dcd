/*
 * Keeps a running count per event name for gameplay events such as ability use, attacks, damage,
 * injuries, deaths, kills, rests and resource boosts. Each public hook ignores its arguments,
 * except for a flag that picks between two names, and passes a single name to Count. The counts
 * live only in memory, in the singleton instance's dictionary.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Counts what happens in play, by kind of event, for the game's statistics.
	/// </summary>
	public class AnalyticsManager : SingletonBehavior<AnalyticsManager>
	{
		private readonly Dictionary<string, int> m_counts = new Dictionary<string, int>();

		public void CombatAbilityUsed(GameObject user, bool isPartyMember, GenericAbility ability, GameObject target, Vector3 position)
		{
			// The party flag splits ability use into two counts; the user, ability, target and
			// position are not recorded.
			Count(isPartyMember ? "PartyAbilityUsed" : "EnemyAbilityUsed");
		}

		public void CharacterAttack(GameObject attacker, AttackBase attack)
		{
			Count("CharacterAttack");
		}

		public void CharacterReceiveDamage(GameObject character, float amount, DamageInfo damage)
		{
			Count("CharacterReceiveDamage");
		}

		public void CharacterReceiveInjury(GameObject character, Guid sourceID, string sourceName, int injuryCount, bool fromDamage)
		{
			Count("CharacterReceiveInjury");
		}

		public void CharacterUnconscious(GameObject character, GameObject killer)
		{
			Count("CharacterUnconscious");
		}

		public void CharacterDeath(GameObject character, GameObject killer)
		{
			Count("CharacterDeath");
		}

		public void KillCreature(GameObject creature, GameObject killer, DamageInfo damage)
		{
			Count("KillCreature");
		}

		public void PlayerResting(bool isFullRestore)
		{
			Count(isFullRestore ? "PlayerRestingFull" : "PlayerResting");
		}

		public void EmpowerClassResources(CharacterStats stats)
		{
			Count("EmpowerClassResources");
		}

		private void Count(string eventName)
		{
			int count;
			// TryGetValue leaves count at 0 for a name not seen before, so the first call stores 1
			// and each later call adds one; for example, three CharacterAttack calls leave 3.
			m_counts.TryGetValue(eventName, out count);
			m_counts[eventName] = count + 1;
		}
	}
}
