/*
 * Formats status effect text for composite-format items such as {0:value:percent} whose argument
 * is an IStatusEffectDisplayCommon. Format splits the item's format at ':' into a field name and
 * an optional specifier, then dispatches to one Format* method per field. Any other argument falls
 * through to ordinary IFormattable or ToString handling. The Origin captured at construction feeds
 * value and interval calculations and the empowered check, and the provider passes itself down
 * when nested status effects are formatted. Unrecognised field names or specifiers throw
 * NotImplementedException rather than producing partial text.
 */
using System;
using System.Globalization;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Acts as both the provider and the formatter, so string.Format with this provider routes
	/// through GetFormat back to this struct's Format.
	/// </summary>
	public struct StatusEffectFormatProvider : IFormatProvider, ICustomFormatter
	{
		/// <summary>
		/// Shared instance with no origin: values are calculated with a null Origin, and the
		/// empowered check depends only on the effect instance.
		/// </summary>
		public static readonly StatusEffectFormatProvider Default = new StatusEffectFormatProvider(null);

		public readonly IStatusEffectOrigin Origin;

		public StatusEffectFormatProvider(IStatusEffectOrigin origin)
		{
			Origin = origin;
		}

		public object GetFormat(Type formatType)
		{
			// Only the custom-formatter request is answered; returning this boxes a copy of the
			// struct, Origin included.
			if (formatType == typeof(ICustomFormatter))
			{
				return this;
			}

			return null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			IStatusEffectDisplayCommon statusEffect = arg as IStatusEffectDisplayCommon;
			if (statusEffect != null)
			{
				// For the format "value:-percentbonus", tokens are ["value", "-percentbonus"],
				// giving field "value" and specifier "-percentbonus"; text after a second colon is
				// ignored.
				string[] tokens = format.Split(':');

				string specifier = 1 < tokens.Length ? tokens[1] : string.Empty;
				// The field name is lower-cased invariantly, so "Value" and "VALUE" select the
				// same branch.
				switch (tokens[0].ToLowerInvariant())
				{
					case "value":
						return FormatValue(statusEffect, specifier);
					case "extravalue":
						return FormatExtraValue(statusEffect, specifier);
					case "damagetype":
						return FormatDamageType(statusEffect, specifier);
					case "keyword":
						return FormatKeyword(statusEffect, specifier);
					case "race":
						return FormatRace(statusEffect, specifier);
					case "equippable":
						return FormatEquippable(statusEffect, specifier);
					case "afflictiontype":
						return FormatAfflictionType(statusEffect, specifier);
					case "class":
						return FormatClass(statusEffect, specifier);
					case "weapontype":
						return FormatWeaponType(statusEffect, specifier);
					case "skill":
						return FormatSkill(statusEffect, specifier);
					case "statuseffects":
						return FormatStatusEffects(statusEffect, specifier);
					case "triggervalue":
						return FormatTriggerValue(statusEffect, specifier);
					case "triggercount":
						return FormatTriggerCount(statusEffect, specifier);
					case "interval":
						return FormatInterval(statusEffect, specifier);

					default:
						throw new NotImplementedException("Unsupported status effect format parameter '" + tokens[0] + "'");
				}
			}

			// Arguments that are not status effects, including null, are formatted without the
			// status-effect fields.
			return HandleOtherFormats(format, arg);
		}

		/// <summary>
		/// Format a status effect's value using whatever is default for that status effect.
		/// </summary>
		public string FormatValue(IStatusEffectDisplayCommon statusEffect)
		{
			return FormatValue(statusEffect, string.Empty);
		}

		/// <summary>
		/// Builds a StatBreakdown seeded with the game data's base value and lets CalculateValue
		/// fill in the contributions and total. It then formats each number in the breakdown with
		/// the same specifier.
		/// </summary>
		public string FormatValue(IStatusEffectDisplayCommon statusEffect, string specifier)
		{
			StatBreakdown statBreakdown = new StatBreakdown(StringTableType.Gui);
			statBreakdown.BaseValue = statusEffect.GameData.BaseValue;
			// The value is empowered if either the instance itself or an ability acting as Origin
			// is empowered.
			bool empowered = (statusEffect is StatusEffectInstance && (statusEffect as StatusEffectInstance).Empowered) ||
				(Origin is GenericAbility && (Origin as GenericAbility).Empowered);

			// Only live instances carry a shape adjustment; game-data-only displays use a neutral
			// multiplier of 1.
			float shapeAdjust = statusEffect is StatusEffectInstance ? (statusEffect as StatusEffectInstance).ShapeAdjust : 1;
			statBreakdown.Total = (float)statusEffect.CalculateValue(Origin, null, 
				empowered, 
				shapeAdjust, 
				statBreakdown);
			return TextUtils.FormatBase(statBreakdown, ((value) => FormatValueHelper(value, specifier)));
		}

		public string FormatExtraValue(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			return FormatValueHelper(statusEffect.ExtraValue, specifier);
		}

		/// <summary>
		/// A leading '-' flips the sign for most specifiers and is stripped before matching, which
		/// ignores case. For example, value 0.25 with "-bonuspercentbonus" passes 1 + (-1 * 0.25) =
		/// 0.75 to MultiplierAsPercentBonus, while "invertpercentbonus" with 0.5 passes 1 / 0.5 =
		/// 2.
		/// </summary>
		public static string FormatValueHelper(float value, string specifier = "")
		{
			float negation = 1;
			if (specifier.Length > 0 && specifier[0] == '-')
			{
				negation = -1;
				specifier = specifier.Substring(1);
			}

			// The percent and damageproc branches ignore the negation, so a '-' prefix has no
			// effect on them.
			if (specifier.EqualOrdinal("percent", true))
			{
				return TextUtils.RatioAsPercent(value);
			}
			else if (specifier.EqualOrdinal("bonuspercentbonus", true))
			{
				return TextUtils.MultiplierAsPercentBonus(1 + (negation * value));
			}
			else if (specifier.EqualOrdinal("percentbonus", true))
			{
				return TextUtils.MultiplierAsPercentBonus(negation * value);
			}
			else if (specifier.EqualOrdinal("invertpercentbonus", true))
			{
				return TextUtils.MultiplierAsPercentBonus(1 / (negation * value));
			}
			else if (specifier.EqualOrdinal("straight", true))
			{
				return (negation * value).ToString("#0.#");
			}
			else if (specifier.EqualOrdinal("duration", true))
			{
				return GuiStringTable.Seconds(negation * value);
			}
			else if (specifier.EqualOrdinal("durationbonus", true))
			{
				return GuiStringTable.Format(StringTableId.NumberBonusSeconds, TextUtils.NumberBonus(negation * value));
			}
			else if (specifier.EqualOrdinal("distance", true))
			{
				return GuiStringTable.Format(StringTableId.UnitNameMeters, FloatUtils.ToStringLocal(negation * value, "#0.#"));
			}
			else if (specifier.EqualOrdinal("distancebonus", true))
			{
				return GuiStringTable.Format(StringTableId.UnitNameMeters, TextUtils.NumberBonus(negation * value, "#0.#"));
			}
			else if (specifier.EqualOrdinal("damageproc", true))
			{
				return TextUtils.MultiplierAsPercentBonus(1 + value);
			}
			else if (string.IsNullOrEmpty(specifier))
			{
				return TextUtils.NumberBonus(negation * value, "#0.#");
			}
			throw new NotImplementedException("StatusEffectFormatProvider: float value specifier: '" + specifier + "'.");
		}

		public string FormatDamageType(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				return GuiStringTable.GetDamageTypeString(statusEffect.GameData.DamageTypeValue);
			}
			throw new NotImplementedException("StatusEffectFormatProvider: DamageType specifier: '" + specifier + "'.");
		}

		public string FormatKeyword(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				// An absent or empty keyword renders as empty text instead of reaching GetName.
				if (statusEffect.GameData.KeywordValue.IsNullOrEmpty())
				{
					return string.Empty;
				}
				return statusEffect.GameData.KeywordValue.GetName();
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Keyword specifier: '" + specifier + "'.");
		}

		public string FormatRace(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (specifier.EqualOrdinal("plural", true))
			{
				return CustomGameDataLookup.GetRace(statusEffect.GameData.RaceValue).GetDisplayNamePlural();
			}
			else if (string.IsNullOrEmpty(specifier))
			{
				return CustomGameDataLookup.GetRace(statusEffect.GameData.RaceValue).GetDisplayName();
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Race specifier: '" + specifier + "'.");
		}

		public string FormatEquippable(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				// Produces a game-data link whose target is the item's ID and whose visible text
				// is its display name.
				return TextTagging.CreateLinkText(TextTagging.LinkProtocol.GameData, 
					statusEffect.GameData.ItemValue.ID.ToString(), 
					statusEffect.GameData.ItemValue.GetDisplayName());
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Equippable specifier: '" + specifier + "'.");
		}

		public string FormatAfflictionType(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				return statusEffect.GameData.AfflictionTypeValue.GetDisplayName();
			}
			throw new NotImplementedException("StatusEffectFormatProvider: AfflictionType specifier: '" + specifier + "'.");
		}

		public string FormatClass(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (specifier.EqualOrdinal("pool", true))
			{
				return statusEffect.GameData.ClassValue.GetPowerPoolName();
			}
			else if (string.IsNullOrEmpty(specifier))
			{
				return statusEffect.GameData.ClassValue.GetDisplayName();
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Class specifier: '" + specifier + "'.");
		}

		public string FormatWeaponType(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				return CustomGameDataLookup.GetWeaponTypeGameDataObject(statusEffect.GameData.WeaponTypeValue).GetDisplayName();
			}
			throw new NotImplementedException("StatusEffectFormatProvider: WeaponType specifier: '" + specifier + "'.");
		}

		public string FormatSkill(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				return statusEffect.GameData.SkillValue.GetDisplayName();
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Skill specifier: '" + specifier + "'.");
		}

		public string FormatStatusEffects(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				// Passes this provider on so nested effects are formatted with the same Origin.
				return statusEffect.GameData.GetStatusEffectsValueString(this);
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Status Effect specifier: '" + specifier + "'.");
		}

		public string FormatTriggerValue(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			// Trigger adjustments accept the same numeric specifiers as the effect's main value.
			return FormatValueHelper(statusEffect.GameData.TriggerAdjustment.ValueAdjustment, specifier);
		}

		public string FormatTriggerCount(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				// MaxTriggerCount is shown with up to one decimal, and no specifier is accepted.
				return statusEffect.GameData.TriggerAdjustment.MaxTriggerCount.ToString("#0.#");
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Status Effect specifier: '" + specifier + "'.");
		}

		public string FormatInterval(IStatusEffectDisplayCommon statusEffect, string specifier = "")
		{
			if (string.IsNullOrEmpty(specifier))
			{
				bool empowered = (statusEffect is StatusEffectInstance && (statusEffect as StatusEffectInstance).Empowered) ||
					(Origin is GenericAbility && (Origin as GenericAbility).Empowered);

				// Effects with infinite duration show only the tick interval. Timed effects show
				// the interval as a link whose link data carries the expected total over the
				// duration.
				if (statusEffect.DurationType == StatusEffectDurationType.Infinite)
				{
					return GuiStringTable.Seconds(statusEffect.GameData.IntervalRate.Interval);
				}
				else
				{
					// Over-Time value formatted string.
					string overTimeValue = GuiStringTable.Format(StringTableId.IntervalValue, 
						GuiStringTable.GetText(StringTableId.Total), 
						FloatUtils.ToStringLocal(statusEffect.GetExpectedOverTimeValue(null, Origin, empowered), "#0.#"));

					return TextTagging.CreateLinkText(TextTagging.LinkProtocol.NeutralValue, overTimeValue, GuiStringTable.Seconds(statusEffect.GameData.IntervalRate.Interval));
				}
			}
			throw new NotImplementedException("StatusEffectFormatProvider: Status Effect specifier: '" + specifier + "'.");
		}

		string GetAfflictionNames(IStatusEffectDisplayCommon statusEffect)
		{
			// Yields the affliction component's display name only for instances that are typed
			// afflictions, and empty text for anything else, including plain game-data displays.
			return (statusEffect is StatusEffectInstance && (statusEffect as StatusEffectInstance).IsTypedAffliction) ?
				(statusEffect as StatusEffectInstance).AfflictionComponent.GetDisplayName() : string.Empty;
		}

		string HandleOtherFormats(string format, object arg)
		{
			if (arg is IFormattable)
			{
				// IFormattable arguments receive the whole item format with the current culture,
				// since no status-effect parsing happened.
				return ((IFormattable)arg).ToString(format, CultureInfo.CurrentCulture);
			}
			else if (arg != null)
			{
				return arg.ToString();
			}
			else
			{
				return string.Empty;
			}
		}
	}
}
