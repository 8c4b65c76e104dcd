using System;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Onyx;
using Game;
using Game.GameData;

namespace Game.GameData
{
	/// <summary>
	/// Damage range and types for an attack, with helpers that apply ability and status-effect
	/// adjustments and build tooltip text.
	/// </summary>
	public class DamageData : GameDataStructure
	{
		public DamageData()
		{
		}
		
		public float GetMinimum(GameObject owner, AttackBase attack, StatBreakdown breakdown = null)
		{
			StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(owner);
			// Without a status effect manager there is no context, and the owner itself is dropped
			// as well.
			if (statusEffectManager)
			{
				return GetMinimum(owner, statusEffectManager.Context, attack, breakdown);
			}
			
			return GetMinimum(null, null, attack, breakdown);
		}

		public float GetMinimum(CharacterStats owner, AttackBase attack, StatBreakdown breakdown = null)
		{
			if (owner && owner.StatusEffectManager)
			{
				return GetMinimum(owner.gameObject, owner.StatusEffectManager.Context, attack, breakdown);
			}

			return GetMinimum(null, null, attack, breakdown);
		}

		/// <summary>
		/// Both AdjustDamage calls start from the raw Minimum, not from the breakdown-seeded value,
		/// so the breakdown only records what those calls add.
		/// </summary>
		public float GetMinimum(GameObject owner, StatusEffectContext context, AttackBase attack, StatBreakdown breakdown = null)
		{
			AdjustedValue adjusted = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, Minimum);
			
			AttackBaseGameData attackData = (attack == null) ? null : attack.AttackData;

			// due to the dodgy juggling of calls to this API, some times the attack is a Melee and some times it isn't
			// which means the template in the two locations aren't the same
			//		attack based information (aka like BlastRadius) would be in the template if it could be derived within the context of the attack.
			//		e.g., AdjustDamage could calculate it because it is handed the context of a MeleeAttack so the attackData given is a MeleeAttackGameData and will have 
			//			 a valid BlastRadius
			//		but in this call we are given the attack and call AbilityOrigin.AdjustDamage, the data in the Attack.Template is a AttackBaseTemplate
			//			so the values like BlastRadius are sure to be zero because the Attack.Template has nothing to do with what just got passed in here.
			// the idea is to make sure to call the AdjustDamage that is closer to the context of the real attack
			// AfterAOE damage is a good example of borking this call.. its an MeleeAttack Template but the AfterAOEAttack spawns the other 
			// GuardGroup attack and just overrides the ShapeAdjust value, so we are missing the attack environment for the guardgroup attack
			if (attack != null)
			{
				if (attack.TriggeringAbility != null)
				{
					adjusted.BaseValue = attack.TriggeringAbility.AdjustDamage((AdjustedValue)Minimum, owner, attack.Empowered, attack.ShapeAdjust, breakdown);
				}
				else if (attack.AbilityOrigin != null)
				{
					adjusted.BaseValue = attack.AbilityOrigin.AdjustDamage((AdjustedValue)Minimum, owner, attack.Empowered, attack.ShapeAdjust, breakdown);
				}
			}

			if (context != null)
			{
				// The weapon minimum multiplier applies only to weapon-based attacks, before the
				// general DamageMinimum effect.
				if (attack != null && attack.WeaponOrigin != null)
				{
					adjusted = context.CalculateStatValueForAttack(adjusted, StatusEffectType.MinimumWeaponDamageMultiplier, attack, attackData, breakdown);
				}
				adjusted = context.CalculateStatValueForAttack(adjusted, StatusEffectType.DamageMinimum, attack, attackData, breakdown);
			}

			return adjusted;
		}

		public float GetMaximum(CharacterStats owner, AttackBase attack, StatBreakdown breakdown = null)
		{
			if (owner && owner.StatusEffectManager)
			{
				return GetMaximum(owner.gameObject, owner.StatusEffectManager.Context, attack, breakdown);
			}

			return GetMaximum(null, null, attack, breakdown);
		}

		public float GetMaximum(GameObject owner, AttackBase attack, StatBreakdown breakdown = null)
		{
			StatusEffectManager statusEffectManager = ComponentUtils.GetComponent<StatusEffectManager>(owner);
			if (statusEffectManager)
			{
				return GetMaximum(owner, statusEffectManager.Context, attack, breakdown);
			}
			
			return GetMaximum(null, null, attack, breakdown);
		}

		/// <summary>
		/// Unlike GetMinimum, no status-effect context is applied here, so the context parameter
		/// does not change the result.
		/// </summary>
		public float GetMaximum(GameObject owner, StatusEffectContext context, AttackBase attack, StatBreakdown breakdown = null)
		{
			AdjustedValue adjusted = (AdjustedValue)StatBreakdown.SetBaseValue(breakdown, Maximum);

			if (attack != null)
			{
				if (attack.TriggeringAbility != null)
				{
					adjusted.BaseValue = attack.TriggeringAbility.AdjustDamage(adjusted, owner, attack.Empowered, attack.ShapeAdjust, breakdown);
				}
				else if (attack.AbilityOrigin != null)
				{
					adjusted.BaseValue = attack.AbilityOrigin.AdjustDamage(adjusted, owner, attack.Empowered, attack.ShapeAdjust, breakdown);
				}
			}

			return adjusted;
		}

		public float AverageBaseDamage(CharacterStats attacker, AttackBase attack)
		{
			// Both ends include ability adjustments, so this is the midpoint of the adjusted
			// range, not of the raw Minimum and Maximum.
			return (GetMaximum(attacker, attack) + GetMinimum(attacker, attack)) / 2f;
		}

		public void Copy(DamageData damageData)
		{
			DamageType = damageData.DamageType;
			AlternateDamageType = damageData.AlternateDamageType;
			Minimum = damageData.Minimum;
			Maximum = damageData.Maximum;
			// Copies each proc into a new object so editing the copy does not change the source; a
			// source without DamageProcs gives a copy without them.
			DamageProcs = damageData.DamageProcs == null ? null : new DamageProc[damageData.DamageProcs.Length];
			for (int i = 0; DamageProcs != null && i < DamageProcs.Length; i++)
			{
				DamageProcs[i] = new DamageProc(damageData.DamageProcs[i]);
			}
		}
		
		public DamageType DamageType { get; private set; }
		public DamageType AlternateDamageType { get; private set; }
		public float Minimum { get; private set; }
		public float Maximum { get; private set; }
		
		public DamageProc[] DamageProcs { get; set; }
		
		/// <summary>
		/// Only Maximum decides this, so a 0 to 0 range counts as no damage.
		/// </summary>
		public bool DoesDamage { get { return Maximum > 0.0f; } }
		
		public float RollDamage(CharacterStats roller, AttackBase attack)
		{
			return RollDamage(roller, attack, 0);
		}
		
		public float RollDamage(CharacterStats roller, AttackBase attack, float skewDamageRangeMultiplier)
		{
			float minDamage = GetMinimum(roller, attack);
			float maxDamage = GetMaximum(roller, attack);
			// The skew raises only the lower bound: with min 10, max 20 and skew 0.5 the roll is
			// between 15 and 20, and a skew of 1 always gives the maximum.
			float skewAmount = skewDamageRangeMultiplier * (maxDamage - minDamage);
			return OEIRandom.RangeInclusive(minDamage + skewAmount, maxDamage);
		}

		public override void Parse(JsonTextReader jsonReader)
		{
			while (jsonReader.Read())
			{
				if (jsonReader.TokenType == JsonToken.PropertyName)
				{
					string propertyName = jsonReader.Value as string;
					if (propertyName.Equals("DamageType"))
					{
						DamageType = (DamageType)System.Enum.Parse(typeof (DamageType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("AlternateDamageType"))
					{
						AlternateDamageType = (DamageType)System.Enum.Parse(typeof (DamageType), jsonReader.ReadAsString());
					}
					else if (propertyName.Equals("Minimum"))
					{
						Minimum = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("Maximum"))
					{
						Maximum = (float)jsonReader.ReadAsDecimal();
					}
					else if (propertyName.Equals("DamageProcs"))
					{
						DamageProcs = GameDataObject.ParseArray<DamageProc>(jsonReader);
					}
				}
				else if (jsonReader.TokenType == JsonToken.EndObject)
				{
					return;
				}
			}
		}
        
		
		public string GetString(CharacterStats attackerStats, StatusEffectContext context = null, AttackBaseGameData attackData = null, AttackBase attack = null, float bounceDamageMult = 1f)
		{
			// When attackerStats is given, a missing context is taken from its status effect
			// manager.
			if (context == null && attackerStats != null)
			{
				context = attackerStats.StatusEffectManager.Context;
			}

			StringBuilder result = new StringBuilder();

			// Separate breakdowns keep the minimum and maximum adjustments apart in the tooltip.
			StatBreakdown minDamageBreakdown = new StatBreakdown(StringTableType.Gui, 428, UI.UICharacterStatIconGetter.GetDamageTypeSprite(DamageType));
			minDamageBreakdown.ValueFormatSpecifier = "#0";
			StatBreakdown maxDamageBreakdown = new StatBreakdown(StringTableType.Gui, 428, UI.UICharacterStatIconGetter.GetDamageTypeSprite(DamageType));
			maxDamageBreakdown.ValueFormatSpecifier = "#0";

			AdjustedValue minDamage = (AdjustedValue)GetMinimum(attackerStats == null ? null : attackerStats.gameObject, context, attack, minDamageBreakdown);
			AdjustedValue maxDamage = (AdjustedValue)GetMaximum(attackerStats == null ? null : attackerStats.gameObject, context, attack, maxDamageBreakdown);

			if (attackerStats != null)
			{
				minDamage = attackerStats.AdjustDamage(context, minDamage, attack, attackData, DamageType, null, minDamageBreakdown);
				maxDamage = attackerStats.AdjustDamage(context, maxDamage, attack, attackData, DamageType, null, maxDamageBreakdown);
			}
			else if (context != null)
			{
				// Could be an item. Do a similar calculation as applies to the player.
				//  Unfortunately there is duplicate code because this is scoped at the creature level.
				minDamage = CombatMath.AdjustDamageByStatusEffects(context, minDamage, null, null, DamageType, attack, attackData, minDamageBreakdown);
				maxDamage = CombatMath.AdjustDamageByStatusEffects(context, maxDamage, null, null, DamageType, attack, attackData, maxDamageBreakdown);
			}

			// Bounce scaling is applied last, after creature and status-effect adjustments, and is
			// recorded in each breakdown.
			minDamage.Multiply(
				StatBreakdown.AddMultiplicativeBonus(minDamageBreakdown, 
				                                     bounceDamageMult, 
				                                     StringTableType.Gui, 
				                                     2571));
			maxDamage.Multiply(
				StatBreakdown.AddMultiplicativeBonus(maxDamageBreakdown, 
				                                     bounceDamageMult, 
				                                     StringTableType.Gui, 
				                                     2571));
			
			minDamageBreakdown.Total = minDamage;
			maxDamageBreakdown.Total = maxDamage;

			// Equal ends are shown as one number instead of a range.
			if (minDamage != maxDamage)
			{
				result.AppendGuiFormat(
					445, 
					TextUtils.FormatBase(minDamageBreakdown),
					TextUtils.FormatBase(maxDamageBreakdown));
			}
			else
			{
				result.Append(TextUtils.FormatBase(minDamageBreakdown));
			}
			
			result.Append(GetDamageTypeString());

			// Each proc adds a comma-separated suffix such as a percentage bonus of another damage
			// type.
			if (DamageProcs != null)
			{
				foreach (DamageProc proc in DamageProcs)
				{
					result.Append(GuiStringTable.Comma());
					result.Append(proc.ToString());
				}
			}

			return result.ToString();
		}

		public string GetBaseRangeString(CharacterStats attackerStats, AttackBase attack)
		{
			float dualWieldMult = 1f;

			float minDamage = GetMinimum(attackerStats, attack);
			float maxDamage = GetMaximum(attackerStats, attack);

			string minString;
			minString = (minDamage * dualWieldMult).ToString("#0");
			string maxString = (maxDamage * dualWieldMult).ToString("#0");

			return GuiStringTable.Format(445, minString, maxString);
		}

		public string GetDamageTypeString()
		{
			if (AlternateDamageType != DamageType.None)
			{
				string dmgTypeIcon = TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, GuiStringTable.GetDamageTypeString(DamageType), UI.UICharacterStatIconGetter.GetDamageTypeSpriteTag(DamageType));
				string altDmgTypeIcon = TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, GuiStringTable.GetDamageTypeString(AlternateDamageType), UI.UICharacterStatIconGetter.GetDamageTypeSpriteTag(AlternateDamageType));
				return dmgTypeIcon + " " + altDmgTypeIcon;
			}
			else
			{
				return TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, GuiStringTable.GetDamageTypeString(DamageType), UI.UICharacterStatIconGetter.GetDamageTypeSpriteTag(DamageType));
			}
		}
		
		/// <summary>
		/// Excludes None and the Max sentinel, plus any value above it.
		/// </summary>
		public static bool IsNormalDamageType(DamageType damageType)
		{
			return (damageType != DamageType.None && damageType < DamageType.Max);
		}

		public Onyx.Range1D Range { get { return new Onyx.Range1D(Minimum, Maximum); } }
	}
}
