using System;

namespace Game.GameData
{
	/// <summary>
	/// An effect played for attacks with the keyword; an entry with no keyword is the fallback.
	/// </summary>
	[Serializable]
	public class KeywordEffect
	{
		public KeywordGameData Keyword
		{
			get { return m_keyword ?? KeywordGameData.Empty; }
			private set { m_keyword = value; }
		}

		public string Effect { get; private set; } = string.Empty;

		private KeywordGameData m_keyword;
	}
}
