/*
 * Keeps the cost of each chosen bonus and sums the costs.
 */
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The bonuses bought for a new game with the points earned in earlier games.
	/// </summary>
	public class NewGameBonusManager : SingletonBehavior<NewGameBonusManager>
	{
		private readonly Dictionary<GameDataObject, int> m_bonusCosts = new Dictionary<GameDataObject, int>();

		public static new NewGameBonusManager Instance
		{
			get
			{
				// With no instance yet, one is made on a new GameObject, and then the base
				// Instance is read again.
				if (SingletonBehavior<NewGameBonusManager>.Instance == null)
				{
					new GameObject("NewGameBonusManager").AddComponent<NewGameBonusManager>();
				}
				return SingletonBehavior<NewGameBonusManager>.Instance;
			}
		}

		public void AddBonus(GameDataObject bonus, int cost)
		{
			if (bonus != null)
			{
				// Adding a bonus already held replaces its cost instead of adding to it: A for 3,
				// B for 2, then A for 5 totals 7. A null bonus is ignored.
				m_bonusCosts[bonus] = cost;
			}
		}

		public void ClearBonuses()
		{
			m_bonusCosts.Clear();
		}

		public int GetTotalPointsSpent()
		{
			int total = 0;
			foreach (int cost in m_bonusCosts.Values)
			{
				total += cost;
			}
			return total;
		}
	}
}
