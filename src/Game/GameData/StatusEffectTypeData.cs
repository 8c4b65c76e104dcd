using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// One row of the status effect type table: which parameters a type reads, how its value
	/// combines, and how it is described.
	/// </summary>
	[Serializable]
	public class StatusEffectTypeData
	{
		public StatusEffectType StatusEffectType { get; private set; }
		public StatusEffectDataType DataType { get; private set; }
		public StatusEffectStatModOperatorType OperatorType { get; private set; }
		public StringTableType StringTable { get; private set; } = StringTableType.Gui;
		public int DisplayString { get; private set; } = -1;
		public int WildcardString { get; private set; } = -1;

		public AttackFilterDisplayStyleGameData AttackFilterDisplayStyle
		{
			get { return m_attackFilterDisplayStyle ?? AttackFilterDisplayStyleGameData.Empty; }
			private set { m_attackFilterDisplayStyle = value; }
		}

		public AttackFilterDisplayStyleGameData AttackTargetFilterDisplayStyle
		{
			get { return m_attackTargetFilterDisplayStyle ?? AttackFilterDisplayStyleGameData.Empty; }
			private set { m_attackTargetFilterDisplayStyle = value; }
		}

		public string GetDisplayString()
		{
			return DisplayString < 0 ? StatusEffectType.ToString() : StringTableManager.GetText(StringTable, DisplayString, Gender.Neuter);
		}

		/// <summary>
		/// The text used when the effect's parameter is a wildcard; the display string when there is none.
		/// </summary>
		public string GetWildcardString()
		{
			return WildcardString < 0 ? GetDisplayString() : StringTableManager.GetText(StringTable, WildcardString, Gender.Neuter);
		}

		private AttackFilterDisplayStyleGameData m_attackFilterDisplayStyle;
		private AttackFilterDisplayStyleGameData m_attackTargetFilterDisplayStyle;
	}
}
