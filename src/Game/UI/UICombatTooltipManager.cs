using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The combat tooltips over the characters, one per character shown.
	/// </summary>
	public class UICombatTooltipManager : SingletonBehavior<UICombatTooltipManager>
	{
		private readonly List<UICombatTooltip> m_tooltips = new List<UICombatTooltip>();

		public void Register(UICombatTooltip tooltip)
		{
			if (tooltip != null && !m_tooltips.Contains(tooltip))
			{
				m_tooltips.Add(tooltip);
			}
		}

		/// <summary>
		/// The tooltip over the character; null when none is.
		/// </summary>
		public UICombatTooltip GetCombatTooltipFor(GameObject character)
		{
			m_tooltips.RemoveAll(tooltip => tooltip == null);
			for (int i = 0; i < m_tooltips.Count; i++)
			{
				if (m_tooltips[i].Target == character)
				{
					return m_tooltips[i];
				}
			}
			return null;
		}
	}
}
