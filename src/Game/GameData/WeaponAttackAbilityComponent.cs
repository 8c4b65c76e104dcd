/*
 * Holds the settings of a weapon attack ability: weapon choice, defenses, bonuses, interrupt
 * rules, linked variation and recovery data, and extra effects and keywords. Linked data falls
 * back to shared empty objects and the collections start empty, so no reading returns null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class WeaponAttackAbilityComponent : GameDataComponent
	{
		public static WeaponAttackAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponAttackAbilityComponent();
				}
				return s_empty;
			}
		}

		public AbilityWeaponType Type { get; private set; } = AbilityWeaponType.Primary;
		public bool FullAttack { get; private set; }
		public DefenseType DefendedBy { get; private set; } = DefenseType.Count;
		public DefenseType AfflictionsDefendedBy { get; private set; } = DefenseType.Count;
		public float BonusAccuracy { get; private set; }
		/// <summary>
		/// Starts at 1, the neutral multiplier, while the other bonuses start at 0.
		/// </summary>
		public float BonusDamageMultiplier { get; private set; } = 1f;
		public float BonusPenetration { get; private set; }
		public float BonusPushDistance { get; private set; }
		public HitType InterruptsOn { get; private set; } = HitType.Crit;
		public HitReactType InterruptType { get; private set; } = HitReactType.None;
		public AttackVariationGameData AttackVariation
		{
			// Falls back to AttackVariationGameData.Empty, so AttackVariationID is that object's
			// ID when no variation is set.
			get { return m_attackVariation ?? AttackVariationGameData.Empty; }
			private set { m_attackVariation = value; }
		}
		public Guid AttackVariationID { get { return AttackVariation.ID; } }
		public RecoveryTimeGameData RecoveryTime
		{
			get { return m_recoveryTime ?? RecoveryTimeGameData.Empty; }
			private set { m_recoveryTime = value; }
		}
		public Guid RecoveryTimeID { get { return RecoveryTime.ID; } }
		public AttackBaseVisualEffect[] AttackVisualEffects { get; private set; } = new AttackBaseVisualEffect[0];
		/// <summary>
		/// WeaponAttackAbilityGameData hands these lists out as they are, and every ability without
		/// the component shares the empty instance's lists, so adding to one of those lists changes
		/// it for all of them.
		/// </summary>
		public List<StatusEffectGameData> AttackStatusEffects { get; private set; } = new List<StatusEffectGameData>();
		public List<KeywordGameData> AttackKeywords { get; private set; } = new List<KeywordGameData>();

		private AttackVariationGameData m_attackVariation;
		private RecoveryTimeGameData m_recoveryTime;

		private static WeaponAttackAbilityComponent s_empty = null;
	}
}
