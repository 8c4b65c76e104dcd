/*
 * Exposes a weapon attack ability's settings on top of GenericAbilityGameData by forwarding each
 * one to its WeaponAttackAbilityComponent. AssignComponentLinks runs the base linking, then takes
 * the attached component or the shared empty one. The empty one gives a primary-weapon attack with
 * DefenseType.Count for both defenses, a damage multiplier of 1, zero other bonuses and empty
 * effect lists. The forwarding members hit a null component until that linking has run. Its
 * constants and Empty hide the base class's, so GenericAbilityGameData.Empty and
 * WeaponAttackAbilityGameData.Empty are reached through different names.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An ability that makes a weapon attack with bonuses: accuracy, damage, penetration, push, and
	/// extra status effects and keywords. A defense of Count keeps the weapon's own.
	/// </summary>
	public class WeaponAttackAbilityGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "23f83297-b522-457f-8214-56e37c66d610";
		public new const string BundleName = "abilities";

		public WeaponAttackAbilityGameData() {}

		public new static WeaponAttackAbilityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new WeaponAttackAbilityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public WeaponAttackAbilityComponent WeaponAttackAbilityComponent { get; private set; }

		public AbilityWeaponType Type { get { return WeaponAttackAbilityComponent.Type; } }
		public bool FullAttack { get { return WeaponAttackAbilityComponent.FullAttack; } }
		public DefenseType DefendedBy { get { return WeaponAttackAbilityComponent.DefendedBy; } }
		public DefenseType AfflictionsDefendedBy { get { return WeaponAttackAbilityComponent.AfflictionsDefendedBy; } }
		public float BonusAccuracy { get { return WeaponAttackAbilityComponent.BonusAccuracy; } }
		public float BonusDamageMultiplier { get { return WeaponAttackAbilityComponent.BonusDamageMultiplier; } }
		public float BonusPenetration { get { return WeaponAttackAbilityComponent.BonusPenetration; } }
		public float BonusPushDistance { get { return WeaponAttackAbilityComponent.BonusPushDistance; } }
		public HitType InterruptsOn { get { return WeaponAttackAbilityComponent.InterruptsOn; } }
		public HitReactType InterruptType { get { return WeaponAttackAbilityComponent.InterruptType; } }
		public AttackVariationGameData AttackVariation { get { return WeaponAttackAbilityComponent.AttackVariation; } }
		public Guid AttackVariationID { get { return WeaponAttackAbilityComponent.AttackVariationID; } }
		public RecoveryTimeGameData RecoveryTime { get { return WeaponAttackAbilityComponent.RecoveryTime; } }
		public Guid RecoveryTimeID { get { return WeaponAttackAbilityComponent.RecoveryTimeID; } }
		/// <summary>
		/// The array and both lists are the component's own instances, not copies, so changes made
		/// through them show in every later read.
		/// </summary>
		public AttackBaseVisualEffect[] AttackVisualEffects { get { return WeaponAttackAbilityComponent.AttackVisualEffects; } }
		public List<StatusEffectGameData> AttackStatusEffects { get { return WeaponAttackAbilityComponent.AttackStatusEffects; } }
		public List<KeywordGameData> AttackKeywords { get { return WeaponAttackAbilityComponent.AttackKeywords; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			WeaponAttackAbilityComponent = GetComponent(typeof(WeaponAttackAbilityComponent)) as WeaponAttackAbilityComponent;
			// With the empty component, all abilities that lack the data share its lists.
			if (WeaponAttackAbilityComponent == null) WeaponAttackAbilityComponent = Game.GameData.WeaponAttackAbilityComponent.Empty;
		}

		private static WeaponAttackAbilityGameData s_empty = null;
	}
}
