using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Builders for stat block lines (a coloured key and its value) and the target groups that
	/// effects are listed under.
	/// </summary>
	public static class StatBlockUtils
	{
		/// <summary>
		/// The colour scheme of the keys of a stat block.
		/// </summary>
		public enum StringKeyColors
		{
			Default,
		}

		private const string DefaultKeyColor = "C8B68F";

		public static readonly FormattableTarget GENERAL_TARGET = FormattableTarget.ByTargetType();
		public static readonly FormattableTarget TARGET_SELF = new FormattableTarget(9012);
		public static readonly FormattableTarget TARGET_ANIMALCOMPANION = new FormattableTarget(9017);
		public static readonly FormattableTarget BEAM_TARGET = new FormattableTarget(9018);

		/// <summary>
		/// "Key: value", with the key in the scheme's colour.
		/// </summary>
		public static string FormatPropertyWC(string key, StringKeyColors color, string value)
		{
			return ColorKey(key, color) + ": " + value;
		}

		/// <summary>
		/// "Key value", with the key in the scheme's colour.
		/// </summary>
		public static string FormatWC(string key, StringKeyColors color, string value)
		{
			return ColorKey(key, color) + " " + value;
		}

		/// <summary>
		/// The value, linked to the text it was adjusted from (a base value or a breakdown).
		/// </summary>
		public static string FormatBase(string value, string baseText, TextTagging.LinkProtocol protocol)
		{
			return TextTagging.CreateLinkText(protocol, baseText, value);
		}

		/// <summary>
		/// Positive when the value went the good way from its base (up, or down when lower is
		/// better), negative when it went the other way, neutral when unchanged.
		/// </summary>
		public static TextTagging.LinkProtocol GetAdjustedValueLinkProtocol(float baseValue, float adjustedValue, bool lowerIsBetter = false)
		{
			if (adjustedValue == baseValue)
			{
				return TextTagging.LinkProtocol.NeutralValue;
			}
			bool better = lowerIsBetter ? adjustedValue < baseValue : adjustedValue > baseValue;
			return better ? TextTagging.LinkProtocol.PositiveValue : TextTagging.LinkProtocol.NegativeValue;
		}

		public static void AddStringEffect(string target, StringEffect effect, StringEffects stringEffects)
		{
			if (stringEffects != null)
			{
				stringEffects.Add(target, effect);
			}
		}

		public static void RemoveStringEffect(string target, StringEffect effect, StringEffects stringEffects)
		{
			if (stringEffects != null)
			{
				stringEffects.Remove(target, effect);
			}
		}

		public static void ClearStringEffect(string target, StringEffects stringEffects)
		{
			if (stringEffects != null)
			{
				stringEffects.Clear(target);
			}
		}

		private static string ColorKey(string key, StringKeyColors color)
		{
			return "[" + DefaultKeyColor + "]" + key + "[-]";
		}
	}
}
