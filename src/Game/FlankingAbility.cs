using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// An ability that lets the owner sneak attack flanked enemies.
	/// </summary>
	[Serializable]
	public class FlankingAbility : GenericAbility
	{
		/// <summary>
		/// Whether an attack by the owner on the enemy would be a sneak attack: the enemy is
		/// hostile to the owner and flanked.
		/// </summary>
		public bool CanSneakAttackEnemy(GameObject enemy, AttackBase attack)
		{
			if (enemy == null || Owner == null || attack == null)
			{
				return false;
			}
			Faction ownerFaction = Owner.GetComponent<Faction>();
			Faction enemyFaction = enemy.GetComponent<Faction>();
			if (ownerFaction == null || !ownerFaction.IsHostile(enemyFaction))
			{
				return false;
			}
			CharacterStats enemyStats = enemy.GetComponent<CharacterStats>();
			return enemyStats != null && enemyStats.IsFlanked;
		}
	}
}
