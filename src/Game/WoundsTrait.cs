using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A trait that turns damage into wounds, a resource the character spends on its abilities.
	/// </summary>
	[Serializable]
	public class WoundsTrait : GenericAbility
	{
		[NonSerialized]
		private int m_wounds;

		public WoundsTraitGameData WoundsTraitData
		{
			get { return GenericAbilityData as WoundsTraitGameData ?? WoundsTraitGameData.Empty; }
		}

		/// <summary>
		/// The damage that makes one wound: the conversion percent of the owner's maximum health.
		/// </summary>
		public float DamageNeededToWound()
		{
			Health health = Owner != null ? Owner.GetComponent<Health>() : null;
			if (health == null)
			{
				return 0f;
			}
			return health.MaxHealth * WoundsTraitData.WoundDamageConversionPercent / 100f;
		}

		/// <summary>
		/// Adds a wound, up to the trait's maximum.
		/// </summary>
		public void AddNewWound()
		{
			int max = WoundsTraitData.MaxWounds;
			if (max <= 0 || m_wounds < max)
			{
				m_wounds++;
			}
		}

		public void ExpendResource(int amount)
		{
			m_wounds = Math.Max(0, m_wounds - amount);
		}

		public override void HandleOnRest()
		{
			base.HandleOnRest();
			m_wounds = 0;
		}
	}
}
