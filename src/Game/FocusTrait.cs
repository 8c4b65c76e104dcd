using System;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A trait with a pool of focus the character builds up and spends on its abilities.
	/// </summary>
	[Serializable]
	public class FocusTrait : GenericAbility
	{
		public const float MaxFocus = 100f;

		[NonSerialized]
		private float m_focus;

		public void AddFocus(float amount)
		{
			m_focus += amount;
			ValidateFocus();
		}

		/// <summary>
		/// Keeps the focus between 0 and its maximum.
		/// </summary>
		public void ValidateFocus()
		{
			m_focus = Mathf.Clamp(m_focus, 0f, MaxFocus);
		}
	}
}
