using System;
using Game.GameData;
using UnityEngine;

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
		[NonSerialized]
		private float m_damageTowardsWound;
		[NonSerialized]
		private Health m_health;

		public int WoundCount
		{
			get { return m_wounds; }
		}

		public WoundsTraitGameData WoundsTraitData
		{
			get { return GenericAbilityData as WoundsTraitGameData ?? WoundsTraitGameData.Empty; }
		}

		public override void Initialize(GenericAbilityGameData data, GameObject owner, AbilitySource source)
		{
			base.Initialize(data, owner, source);
			m_health = owner != null ? owner.GetComponent<Health>() : null;
			if (m_health != null)
			{
				m_health.OnDamaged.Subscribe(HandleOwnerDamaged);
			}
		}

		public override void Release()
		{
			if (m_health != null)
			{
				m_health.OnDamaged.Unsubscribe(HandleOwnerDamaged);
				m_health = null;
			}
			base.Release();
		}

		/// <summary>
		/// Each DamageNeededToWound of damage taken makes a wound; the rest counts towards the next.
		/// </summary>
		private void HandleOwnerDamaged(GameObject sender, CombatEventArgs args)
		{
			float damageToWound = DamageNeededToWound();
			if (damageToWound <= 0f || args.Damage == null)
			{
				return;
			}
			m_damageTowardsWound += args.Damage.FinalAdjustedDamage;
			while (m_damageTowardsWound >= damageToWound)
			{
				m_damageTowardsWound -= damageToWound;
				AddNewWound();
			}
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
			m_damageTowardsWound = 0f;
		}
	}
}
