using System;
using System.Collections.Generic;
using System.Text;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// One hit, from the roll to the damage that landed: who attacked whom with what, how the roll
	/// came out, and the damage at each stage of its calculation. It is also the origin of the
	/// status effects the hit applies, standing in for its attack.
	/// </summary>
	public class DamageInfo : IStatusEffectOrigin
	{
		private static readonly int s_damageTypeCount = Enum.GetValues(typeof(DamageType)).Length;

		public GameObject Target;
		public GameObject Attacker;
		public AttackBase Attack;
		/// <summary>
		/// The attack's damage range and procs; null for damage that did not come from an attack.
		/// </summary>
		public DamageData Damage;
		public DamageType DamageType = DamageType.Raw;
		public DefenseType DefendedBy = DefenseType.None;

		/// <summary>
		/// The damage as it is being calculated. It is a field so that the adjustments callers
		/// make on it stay on this hit.
		/// </summary>
		public AdjustedValue DamageAmount;
		/// <summary>
		/// The damage after armor and the difficulty multiplier, before procs.
		/// </summary>
		public float ArmorAdjustedDamage;
		/// <summary>
		/// The damage the target takes in the end; negative for healing.
		/// </summary>
		public float FinalAdjustedDamage;
		public float PostDtDamageMult = 1f;
		/// <summary>
		/// Proc damage taken, indexed by damage type.
		/// </summary>
		public readonly float[] ProcDamage = new float[s_damageTypeCount];
		/// <summary>
		/// Procs added to this hit on top of the attack's own, for example by item mods.
		/// </summary>
		public readonly List<DamageProc> AdditionalProcs = new List<DamageProc>();
		public StatBreakdown DamageBreakdown { get; private set; }

		public HitType HitType = HitType.Hit;
		/// <summary>
		/// The hit type the roll gave before any effect converted it.
		/// </summary>
		public HitType OriginalHitType = HitType.None;
		public StatusEffectType AttackerStatModHitChange = StatusEffectType.None;
		public StatusEffectType DefenderStatModHitChange = StatusEffectType.None;
		public int RawHitRoll;
		public int AccuracyRating { get; private set; }
		public StatBreakdown AccuracyRatingBreakdown { get; private set; }
		public int DefenseRating { get; private set; }
		public StatBreakdown DefenseRatingBreakdown { get; private set; }
		public AdjustedValue PenetrationRating { get; private set; }
		public StatBreakdown PenetrationRatingBreakdown { get; private set; }
		public float ArmorRating { get; private set; }
		public StatBreakdown ArmorRatingBreakdown { get; private set; }

		public bool AttackIsHostile;
		public bool IsSecondary;
		public bool Immune;
		public bool IsResisted;
		public bool IsReflected;
		public bool IsNoPen;
		public bool NegateEffects;
		/// <summary>
		/// The target's effects this hit cleared, listed in the combat log when effects are
		/// negated.
		/// </summary>
		public readonly List<StatusEffectInstance> NegatedEffects = new List<StatusEffectInstance>();
		public bool AttackAbsorbed;
		public bool IsKillingBlow;
		public bool TargetPreviouslyDead;
		/// <summary>
		/// The target's health when this hit was made, before any of it landed.
		/// </summary>
		public float TargetOriginalHealth;

		private bool m_isForcedMiss;
		private readonly List<string> m_attackEffects = new List<string>();

		public DamageInfo()
		{
		}

		public DamageInfo(GameObject target, float damage)
			: this(target, damage, null)
		{
		}

		public DamageInfo(GameObject target, float damage, AttackBase attack)
		{
			Target = target;
			DamageAmount = new AdjustedValue(damage);

			Health health = ComponentUtils.GetComponent<Health>(target);
			if (health != null)
			{
				TargetOriginalHealth = health.CurrentHealth;
			}

			Attack = attack;
			if (attack != null)
			{
				Attacker = attack.Owner;
				DefendedBy = attack.DefendedBy;
				if (attack.AttackData != null)
				{
					Damage = attack.AttackData.DamageData;
					if (Damage != null)
					{
						DamageType = Damage.DamageType;
					}
				}
			}
		}

		public AttackBaseGameData AttackData
		{
			get { return Attack != null ? Attack.AttackData : null; }
		}

		public GenericAbility Ability
		{
			get { return Attack != null ? Attack.AbilityOrigin : null; }
		}

		public bool IsEmpowered
		{
			get { return Attack != null && Attack.Empowered; }
		}

		/// <summary>
		/// Stands for the damage's base value, so scaling it keeps every adjustment already made.
		/// </summary>
		public float DamageBase
		{
			get { return DamageAmount.BaseValue; }
			set { DamageAmount.BaseValue = value; }
		}

		public float MinDamage
		{
			get { return Damage != null ? Damage.Minimum : DamageAmount.BaseValue; }
		}

		public float MaxDamage
		{
			get { return Damage != null ? Damage.Maximum : DamageAmount.BaseValue; }
		}

		#region Hit type

		public bool IsMiss
		{
			get { return HitType == HitType.Miss; }
			set { SetHitType(HitType.Miss, value); }
		}

		public bool IsGraze
		{
			get { return HitType == HitType.Graze; }
			set { SetHitType(HitType.Graze, value); }
		}

		public bool IsPlainHit
		{
			get { return HitType == HitType.Hit; }
			set { SetHitType(HitType.Hit, value); }
		}

		public bool IsCriticalHit
		{
			get { return HitType == HitType.Crit; }
			set { SetHitType(HitType.Crit, value); }
		}

		/// <summary>
		/// A miss forced by the rules rather than the roll, such as a melee target out of reach.
		/// Setting it makes the hit a miss.
		/// </summary>
		public bool IsForcedMiss
		{
			get { return m_isForcedMiss; }
			set
			{
				m_isForcedMiss = value;
				if (value)
				{
					HitType = HitType.Miss;
				}
			}
		}

		/// <summary>
		/// A hit that landed but did nothing: the target was immune or the damage did not
		/// penetrate.
		/// </summary>
		public bool IsIneffective
		{
			get { return !IsMiss && (Immune || IsNoPen); }
		}

		/// <summary>
		/// Setting a hit type makes it the current one. Clearing the current one steps it down by
		/// one: a crit becomes a hit, a hit a graze and a graze a miss.
		/// </summary>
		private void SetHitType(HitType hitType, bool value)
		{
			if (value)
			{
				HitType = hitType;
			}
			else if (HitType == hitType && hitType > HitType.Miss)
			{
				HitType = hitType - 1;
			}
		}

		/// <summary>
		/// Scales the damage for the hit type: nothing for a miss or an immune target, the graze
		/// multiplier for a graze, and the attacker's critical damage for a crit.
		/// </summary>
		public void ApplyHitTypeDamageMultiplier(StatBreakdown breakdown)
		{
			if (IsMiss || Immune)
			{
				DamageAmount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, 0f, GuiStringTable.GetHitTypeString(HitType.Miss)));
			}
			else if (IsGraze)
			{
				DamageAmount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, CharacterStats.GrazeMultiplier, GuiStringTable.GetHitTypeString(HitType.Graze)));
			}
			else if (IsCriticalHit)
			{
				CharacterStats attackerStats = ComponentUtils.GetComponent<CharacterStats>(Attacker);
				if (attackerStats != null)
				{
					DamageAmount = attackerStats.AdjustCriticalDamage(DamageAmount, Target, Attack, breakdown);
				}
				else
				{
					DamageAmount.Multiply(StatBreakdown.AddMultiplicativeBonus(breakdown, CharacterStats.CritMultiplier, GuiStringTable.GetHitTypeString(HitType.Crit)));
				}
			}
		}

		#endregion

		#region Remembered ratings

		public void RememberDamage(StatBreakdown breakdown)
		{
			DamageBreakdown = breakdown;
		}

		public void RememberAccuracy(int accuracy, StatBreakdown breakdown)
		{
			AccuracyRating = accuracy;
			AccuracyRatingBreakdown = breakdown;
			if (breakdown != null)
			{
				breakdown.Total = accuracy;
			}
		}

		public void RememberDefense(int defense, StatBreakdown breakdown)
		{
			DefenseRating = defense;
			DefenseRatingBreakdown = breakdown;
			if (breakdown != null)
			{
				breakdown.Total = defense;
			}
		}

		public void RememberPenetrationRating(float penetration, StatBreakdown breakdown)
		{
			PenetrationRating = penetration;
			PenetrationRatingBreakdown = breakdown;
			if (breakdown != null)
			{
				breakdown.Total = penetration;
			}
		}

		public void RememberArmorRating(float armor, StatBreakdown breakdown)
		{
			ArmorRating = armor;
			ArmorRatingBreakdown = breakdown;
			if (breakdown != null)
			{
				breakdown.Total = armor;
			}
		}

		#endregion

		/// <summary>
		/// Fills the list with the attack's own procs followed by the ones added to this hit.
		/// </summary>
		public void GetDamageProcs(List<DamageProc> procs)
		{
			if (Damage != null && Damage.DamageProcs != null)
			{
				procs.AddRange(Damage.DamageProcs);
			}
			procs.AddRange(AdditionalProcs);
		}

		#region Reports

		/// <summary>
		/// Notes something extra this attack did, listed after the damage in the combat log.
		/// </summary>
		public void AddAttackEffect(string effect)
		{
			if (!string.IsNullOrEmpty(effect))
			{
				m_attackEffects.Add(effect);
			}
		}

		public string GetExtraAttackEffects()
		{
			return string.Join(GuiStringTable.Comma(), m_attackEffects.ToArray());
		}

		private string GetHitTypeText()
		{
			return GuiStringTable.GetHitTypeString(HitType);
		}

		private string GetDamageText()
		{
			return FinalAdjustedDamage.ToString("#0") + " " + GuiStringTable.GetDamageTypeString(DamageType);
		}

		/// <summary>
		/// Log line of a hit that did damage. The format takes the attacker, the target, the hit
		/// type, the damage and the extra effects, in that order.
		/// </summary>
		public void SimpleAttackReport(string format, string ownerName, string targetName, string extraEffects, StringBuilder sb)
		{
			sb.Append(StringUtility.Format(format, ownerName, targetName, GetHitTypeText(), GetDamageText(), extraEffects));
		}

		/// <summary>
		/// Log line of a hit that did no damage. The format takes the attacker, the target and the
		/// hit type.
		/// </summary>
		public void SimpleAttackReportNoDamage(string format, string ownerName, string targetName, StringBuilder sb)
		{
			sb.Append(StringUtility.Format(format, ownerName, targetName, GetHitTypeText()));
		}

		public void SimpleMissReport(string format, string ownerName, string targetName, StringBuilder sb)
		{
			sb.Append(StringUtility.Format(format, ownerName, targetName, GetHitTypeText()));
		}

		public void SimpleImmuneReport(string format, string ownerName, string targetName, StringBuilder sb)
		{
			sb.Append(StringUtility.Format(format, ownerName, targetName, GuiStringTable.GetDamageTypeString(DamageType)));
		}

		/// <summary>
		/// The roll, as roll + accuracy - defense = result, and the hit type it gave. A hit type
		/// changed by an effect after the roll is shown as the rolled one followed by the final
		/// one.
		/// </summary>
		public void GetToHitReport(GameObject owner, GameObject target, StringBuilder sb)
		{
			int result = RawHitRoll + AccuracyRating - DefenseRating;
			sb.Append(RawHitRoll);
			sb.Append(" + ");
			AppendRating(sb, AccuracyRating, AccuracyRatingBreakdown);
			sb.Append(" - ");
			AppendRating(sb, DefenseRating, DefenseRatingBreakdown);
			sb.Append(" = ");
			sb.Append(result);
			sb.Append(": ");
			if (OriginalHitType != HitType.None && OriginalHitType != HitType)
			{
				sb.Append(GuiStringTable.GetHitTypeString(OriginalHitType));
				sb.Append(" > ");
			}
			sb.Append(GetHitTypeText());
		}

		/// <summary>
		/// The damage taken and how it was built, then the penetration against the armor it met.
		/// </summary>
		public void GetDamageReport(StringBuilder sb)
		{
			sb.Append(GetDamageText());
			if (DamageBreakdown != null)
			{
				string bonuses = DamageBreakdown.GetString(GuiStringTable.Comma(), true);
				if (!string.IsNullOrEmpty(bonuses))
				{
					sb.Append(" (");
					sb.Append(bonuses);
					sb.Append(')');
				}
			}

			if (PenetrationRatingBreakdown != null || ArmorRatingBreakdown != null)
			{
				sb.AppendLine();
				AppendRating(sb, PenetrationRating, PenetrationRatingBreakdown);
				sb.Append(" / ");
				AppendRating(sb, ArmorRating, ArmorRatingBreakdown);
			}
		}

		private static void AppendRating(StringBuilder sb, float value, StatBreakdown breakdown)
		{
			if (breakdown != null)
			{
				string name = breakdown.GetName();
				if (!string.IsNullOrEmpty(name))
				{
					sb.Append(name);
					sb.Append(' ');
				}
			}
			sb.Append(value.ToString("#0"));
		}

		#endregion

		#region IStatusEffectOrigin

		public IStatusEffectOrigin GetOrigin()
		{
			return Attack;
		}

		public GameObject GetStatusEffectOriginGameObjectOwner()
		{
			if (Attack != null)
			{
				GameObject owner = Attack.GetStatusEffectOriginGameObjectOwner();
				if (owner != null)
				{
					return owner;
				}
			}
			return Attacker;
		}

		public float GetStatusEffectDurationOverride()
		{
			return Attack != null ? Attack.GetStatusEffectDurationOverride() : 0f;
		}

		public void OnEffectClear(StatusEffectInstance statusEffect)
		{
			if (Attack != null)
			{
				Attack.OnEffectClear(statusEffect);
			}
		}

		public bool HasAdditionalStatusEffectKeyword(KeywordGameData keyword)
		{
			return Attack != null && Attack.HasAdditionalStatusEffectKeyword(keyword);
		}

		public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
		{
			return Attack != null ? Attack.GetAdditionalStatusEffectKeywords() : new KeywordGameData[0];
		}

		public bool HasKeyword(KeywordGameData keyword)
		{
			return Attack != null && Attack.HasKeyword(keyword);
		}

		public IEnumerable<KeywordGameData> GetKeywords()
		{
			return Attack != null ? Attack.GetKeywords() : new KeywordGameData[0];
		}

		/// <summary>
		/// The attack's ID, so an effect this hit applied finds its attack again after a load.
		/// </summary>
		public Guid GetUniqueID()
		{
			return Attack != null ? Attack.GetUniqueID() : Guid.Empty;
		}

		public FormattableTarget GetSelfTarget()
		{
			return Attack != null ? Attack.GetSelfTarget() : StatBlockUtils.TARGET_SELF;
		}

		public string GetName(Gender gender)
		{
			return Attack != null ? Attack.GetName(gender) : string.Empty;
		}

		public SpriteKey GetSpriteIcon()
		{
			return Attack != null ? Attack.GetSpriteIcon() : SpriteKey.Empty;
		}

		#endregion
	}
}
