using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Onyx;

namespace Game
{
	/// <summary>
	/// Number and list formatting for the game's text.
	/// </summary>
	public static class TextUtils
	{
		/// <summary>
		/// The breakdown's total, formatted by formatter (or by the breakdown's own format), linked
		/// to the breakdown's lines so the UI can show where the value came from. A breakdown
		/// without bonuses gives the plain value.
		/// </summary>
		public static string FormatBase(StatBreakdown breakdown, Func<float, string> formatter = null)
		{
			if (breakdown == null)
			{
				return string.Empty;
			}
			string value = formatter != null ? formatter(breakdown.Total) : breakdown.FormatValue(breakdown.Total);
			if (string.IsNullOrEmpty(breakdown.GetString(GuiStringTable.Comma(), false)))
			{
				return value;
			}
			string lines = breakdown.GetString(GuiStringTable.Comma(), true);
			return StatBlockUtils.FormatBase(value, lines, StatBlockUtils.GetAdjustedValueLinkProtocol(breakdown.BaseValue, breakdown.Total));
		}

		/// <summary>
		/// Joins the parts that are not null or empty.
		/// </summary>
		public static string Join(string separator, params string[] parts)
		{
			return Join(separator, parts, true, false);
		}

		/// <summary>
		/// Joins the values; with skipEmpty, null and empty values are left out, and with
		/// trailingSeparator a separator also follows the last value.
		/// </summary>
		public static string Join(string separator, IEnumerable<string> values, bool skipEmpty, bool trailingSeparator)
		{
			StringBuilder builder = new StringBuilder();
			bool first = true;
			if (values != null)
			{
				foreach (string value in values)
				{
					if (skipEmpty && string.IsNullOrEmpty(value))
					{
						continue;
					}
					if (!first)
					{
						builder.Append(separator);
					}
					builder.Append(value);
					first = false;
				}
			}
			if (trailingSeparator && !first)
			{
				builder.Append(separator);
			}
			return builder.ToString();
		}

		/// <summary>
		/// Joins the text func gives for each item, leaving out empty texts.
		/// </summary>
		/// <summary>
		/// The culture the player reads text in.
		/// </summary>
		public static CultureInfo CurrentCulture
		{
			get { return CultureInfo.CurrentCulture; }
		}

		/// <summary>
		/// The sprite shown inline in a text, as a link that brings up the content's tooltip.
		/// </summary>
		public static string GetTooltippedIcon(string spriteName, IAbilityTooltipContent content, Game.GameData.Gender gender)
		{
			if (string.IsNullOrEmpty(spriteName))
			{
				return string.Empty;
			}
			string name = content != null ? content.GetName(gender) : string.Empty;
			return "<link=\"" + name + "\">" + TextTagging.CreateTintedSpriteTag(spriteName) + "</link>";
		}

		public static string FuncJoin<T>(Func<T, string> func, IEnumerable<T> items, string separator)
		{
			List<string> texts = new List<string>();
			if (items != null)
			{
				foreach (T item in items)
				{
					texts.Add(func(item));
				}
			}
			return Join(separator, texts, true, false);
		}

		/// <summary>
		/// A signed number: 5 is "+5", -2.5 is "-2.5".
		/// </summary>
		public static string NumberBonus(float value, string format = "#0.#")
		{
			string text = value.ToString(format, CultureInfo.CurrentCulture);
			return value >= 0f && !text.StartsWith("-") ? "+" + text : text;
		}

		/// <summary>
		/// A multiplier as the percentage it adds: 1.25 is "+25%", 0.75 is "-25%".
		/// </summary>
		public static string MultiplierAsPercentBonus(float multiplier)
		{
			return NumberBonus((multiplier - 1f) * 100f) + "%";
		}

		/// <summary>
		/// A ratio as a percentage: 0.25 is "25%".
		/// </summary>
		public static string RatioAsPercent(float ratio)
		{
			return (ratio * 100f).ToString("#0.#", CultureInfo.CurrentCulture) + "%";
		}

		public static string FormatDistance(float meters)
		{
			return GuiStringTable.Format(StringTableId.UnitNameMeters, meters.ToString("#0.#", CultureInfo.CurrentCulture));
		}
	}
}
