using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A reference to one string of a string table. A negative ID means no string.
	/// </summary>
	[Serializable]
	public class DatabaseString
	{
		public int StringID = -1;

		private StringTableType m_stringTable;

		public DatabaseString(StringTableType stringTable)
		{
			m_stringTable = stringTable;
		}

		public DatabaseString(StringTableType stringTable, int stringID)
		{
			m_stringTable = stringTable;
			StringID = stringID;
		}

		public bool IsValidString
		{
			get { return StringID >= 0; }
		}

		public StringTableType GetStringTable()
		{
			return m_stringTable;
		}

		public string GetText(Gender gender = Gender.Neuter)
		{
			return StringTableManager.GetText(m_stringTable, StringID, gender);
		}

		public override string ToString()
		{
			return GetText();
		}
	}
}
