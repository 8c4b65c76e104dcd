using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Modal abilities waiting for their character's AI to switch them on, oldest first.
	/// </summary>
	public class ModalStack
	{
		private readonly List<GenericAbility> m_abilities = new List<GenericAbility>();

		public void Push(GenericAbility ability)
		{
			if (ability != null && !m_abilities.Contains(ability))
			{
				m_abilities.Add(ability);
			}
		}

		/// <summary>
		/// Takes out the oldest queued ability; null when none is queued.
		/// </summary>
		public GenericAbility Pop()
		{
			if (m_abilities.Count == 0)
			{
				return null;
			}

			GenericAbility ability = m_abilities[0];
			m_abilities.RemoveAt(0);
			return ability;
		}

		public void Clear()
		{
			m_abilities.Clear();
		}

		public bool IsAbilityQueued(GenericAbility ability)
		{
			return m_abilities.Contains(ability);
		}

		/// <summary>
		/// Whether an ability of the modal group is queued.
		/// </summary>
		public bool IsAbilityQueued(ModalGroupGameData modalGroup)
		{
			for (int i = 0; i < m_abilities.Count; ++i)
			{
				if (m_abilities[i] != null && m_abilities[i].GenericAbilityData.ModalGroup == modalGroup)
				{
					return true;
				}
			}
			return false;
		}
	}
}
