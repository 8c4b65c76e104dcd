using System.Collections.Generic;
using System.Text;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// Records how a stat was built, for tooltips: the base value and each additive or
	/// multiplicative bonus with the source it came from. The static Add and Set helpers accept a
	/// null breakdown and always hand the value back unchanged, so a calculation can record into a
	/// breakdown and use the value in the same expression.
	/// </summary>
	public class StatBreakdown
	{
		public enum AdditiveStage
		{
			Add,
			AddPostMultiply,
			AddPreMultiply,
		}

		public enum MultiplyStage
		{
			Multiply,
			MultiplyPostAdd,
		}

		public enum BonusState
		{
			Active,
			SuppressedByStackingRules,
			ConditionalFailed,
			SuspendedByEffect,
		}

		private enum FormatMode
		{
			Number,
			Seconds,
			Meters,
		}

		/// <summary>
		/// One recorded bonus. The label is looked up only when the breakdown is turned into text.
		/// </summary>
		private struct Bonus
		{
			public float Value;
			public bool Multiplicative;
			public BonusState State;
			public string Text;
			public IDisplayName Source;
			public DatabaseString DatabaseSource;
			public StringTableType Table;
			public int StringID;

			public string GetLabel()
			{
				if (Text != null)
				{
					return Text;
				}
				if (Source != null)
				{
					return IDisplayNameUtilities.GetName(Source);
				}
				if (DatabaseSource != null)
				{
					return DatabaseSource.IsValidString ? StringTableManager.GetText(DatabaseSource.GetStringTable(), DatabaseSource.StringID, Gender.Neuter) : string.Empty;
				}
				return StringID >= 0 ? StringTableManager.GetText(Table, StringID, Gender.Neuter) : string.Empty;
			}
		}

		private readonly StringTableType m_nameTable;
		private readonly int m_nameStringID;
		private readonly DatabaseString m_name;
		private readonly string m_icon;
		private readonly List<Bonus> m_bonuses = new List<Bonus>();
		private FormatMode m_formatMode = FormatMode.Number;

		public float BaseValue;
		public float Total;
		/// <summary>
		/// Replaces the generic "Base" label of the base value, for example with a class title.
		/// </summary>
		public string OverrideBaseValueString;
		/// <summary>
		/// The numeric format of the values in the text; null uses the default of up to two
		/// decimals.
		/// </summary>
		public string ValueFormatSpecifier;
		/// <summary>
		/// While set, each multiplier is recorded as its reciprocal, matching an AdjustedValue with
		/// the same flag. The value handed back to the caller is never inverted.
		/// </summary>
		public bool InvertIncomingMultipliers;

		public StatBreakdown(StringTableType nameTable, int nameStringID = -1, string icon = null)
		{
			m_nameTable = nameTable;
			m_nameStringID = nameStringID;
			m_icon = icon;
		}

		public StatBreakdown(DatabaseString name, string icon)
		{
			m_name = name;
			m_nameStringID = -1;
			m_icon = icon;
		}

		/// <summary>
		/// The name of the stat this breakdown is for; empty when it was made without one.
		/// </summary>
		public string GetName()
		{
			if (m_name != null)
			{
				return m_name.IsValidString ? StringTableManager.GetText(m_name.GetStringTable(), m_name.StringID, Gender.Neuter) : string.Empty;
			}
			return m_nameStringID >= 0 ? StringTableManager.GetText(m_nameTable, m_nameStringID, Gender.Neuter) : string.Empty;
		}

		public void SetFormatSeconds()
		{
			m_formatMode = FormatMode.Seconds;
		}

		public void SetFormatMeters()
		{
			m_formatMode = FormatMode.Meters;
		}

		/// <summary>
		/// Joins the recorded bonuses, in the order they were added, with the separator. Bonuses
		/// that did not apply are shown in parentheses. With includeBase the base value, with its
		/// override label if one is set, leads the list.
		/// </summary>
		public string GetString(string separator, bool includeBase)
		{
			StringBuilder builder = new StringBuilder();
			if (includeBase)
			{
				builder.Append(FormatValue(BaseValue));
				if (!string.IsNullOrEmpty(OverrideBaseValueString))
				{
					builder.Append(' ');
					builder.Append(OverrideBaseValueString);
				}
			}

			for (int i = 0; i < m_bonuses.Count; ++i)
			{
				Bonus bonus = m_bonuses[i];
				if (builder.Length > 0)
				{
					builder.Append(separator);
				}

				string line = FormatBonus(bonus) + " " + bonus.GetLabel();
				if (bonus.State != BonusState.Active)
				{
					line = "(" + line + ")";
				}
				builder.Append(line);
			}

			return builder.ToString();
		}

		private string FormatBonus(Bonus bonus)
		{
			if (bonus.Multiplicative)
			{
				float percent = (bonus.Value - 1f) * 100f;
				return (percent >= 0f ? "+" : "") + percent.ToString("#0.##") + "%";
			}
			return (bonus.Value >= 0f ? "+" : "") + FormatValue(bonus.Value);
		}

		/// <summary>
		/// Formats a value of this stat the way its lines are shown: seconds, distance or a plain
		/// number.
		/// </summary>
		public string FormatValue(float value)
		{
			switch (m_formatMode)
			{
				case FormatMode.Seconds:
					return GuiStringTable.Seconds(value);
				case FormatMode.Meters:
					return TextUtils.FormatDistance(value);
				default:
					return value.ToString(ValueFormatSpecifier ?? "#0.##");
			}
		}

		private void Add(Bonus bonus)
		{
			if (bonus.Multiplicative && InvertIncomingMultipliers && bonus.Value != 0f)
			{
				bonus.Value = 1f / bonus.Value;
			}
			m_bonuses.Add(bonus);
		}

		private static Bonus Additive(float value, BonusState state)
		{
			Bonus bonus = new Bonus();
			bonus.Value = value;
			bonus.State = state;
			bonus.StringID = -1;
			return bonus;
		}

		private static Bonus Multiplicative(float value, BonusState state)
		{
			Bonus bonus = Additive(value, state);
			bonus.Multiplicative = true;
			return bonus;
		}

		public static int SetBaseValue(StatBreakdown breakdown, int value)
		{
			if (breakdown != null)
			{
				breakdown.BaseValue = value;
			}
			return value;
		}

		public static float SetBaseValue(StatBreakdown breakdown, float value)
		{
			if (breakdown != null)
			{
				breakdown.BaseValue = value;
			}
			return value;
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int value, StringTableType table, int stringID)
		{
			AddAdditiveBonus(breakdown, (float)value, table, stringID);
			return value;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float value, StringTableType table, int stringID, AdditiveStage stage = AdditiveStage.Add)
		{
			if (breakdown != null)
			{
				Bonus bonus = Additive(value, BonusState.Active);
				bonus.Table = table;
				bonus.StringID = stringID;
				breakdown.Add(bonus);
			}
			return value;
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int value, string source)
		{
			AddAdditiveBonus(breakdown, (float)value, source);
			return value;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float value, string source)
		{
			if (breakdown != null)
			{
				Bonus bonus = Additive(value, BonusState.Active);
				bonus.Text = source ?? string.Empty;
				breakdown.Add(bonus);
			}
			return value;
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int value, DatabaseString source)
		{
			AddAdditiveBonus(breakdown, (float)value, source);
			return value;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float value, DatabaseString source)
		{
			if (breakdown != null)
			{
				Bonus bonus = Additive(value, BonusState.Active);
				bonus.DatabaseSource = source;
				breakdown.Add(bonus);
			}
			return value;
		}

		public static int AddAdditiveBonus(StatBreakdown breakdown, int value, IDisplayName source)
		{
			AddAdditiveBonus(breakdown, (float)value, source, BonusState.Active);
			return value;
		}

		public static float AddAdditiveBonus(StatBreakdown breakdown, float value, IDisplayName source, BonusState state = BonusState.Active)
		{
			if (breakdown != null)
			{
				Bonus bonus = Additive(value, state);
				bonus.Source = source;
				bonus.Text = source == null ? string.Empty : null;
				breakdown.Add(bonus);
			}
			return value;
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float value, StringTableType table, int stringID)
		{
			if (breakdown != null)
			{
				Bonus bonus = Multiplicative(value, BonusState.Active);
				bonus.Table = table;
				bonus.StringID = stringID;
				breakdown.Add(bonus);
			}
			return value;
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float value, string source)
		{
			if (breakdown != null)
			{
				Bonus bonus = Multiplicative(value, BonusState.Active);
				bonus.Text = source ?? string.Empty;
				breakdown.Add(bonus);
			}
			return value;
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float value, DatabaseString source)
		{
			if (breakdown != null)
			{
				Bonus bonus = Multiplicative(value, BonusState.Active);
				bonus.DatabaseSource = source;
				breakdown.Add(bonus);
			}
			return value;
		}

		public static float AddMultiplicativeBonus(StatBreakdown breakdown, float value, IDisplayName source, BonusState state = BonusState.Active)
		{
			if (breakdown != null)
			{
				Bonus bonus = Multiplicative(value, state);
				bonus.Source = source;
				bonus.Text = source == null ? string.Empty : null;
				breakdown.Add(bonus);
			}
			return value;
		}

		/// <summary>
		/// Records a multiplier applied after the additive bonuses. It is listed like any other
		/// multiplier; the stage only matters to the AdjustedValue it is applied to.
		/// </summary>
		public static float AddMultiplicativePostAddBonus(StatBreakdown breakdown, float value, StringTableType table, int stringID)
		{
			return AddMultiplicativeBonus(breakdown, value, table, stringID);
		}
	}
}
