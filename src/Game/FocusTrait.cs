using System;
using Game.GameData;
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

		public float Focus
		{
			get { return m_focus; }
		}

		/// <summary>
		/// The most focus the character can hold: the base maximum with the owner's max focus
		/// effects for the trait's class.
		/// </summary>
		public float GetMaxFocus()
		{
			CharacterStats stats = OwnerStats;
			if (stats == null)
			{
				return MaxFocus;
			}
			return Mathf.Max(0f, MaxFocus + stats.StatusEffectManager.CalculateValueForStat(StatusEffectType.MaxFocus, new StatusEffectQueryParams { Class = AbilityClass }));
		}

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
			m_focus = Mathf.Clamp(m_focus, 0f, GetMaxFocus());
		}
	}
}
