using System;

namespace Game.GameData
{
	/// <summary>
	/// Two keywords that cancel each other: an effect with one clears effects of the other side
	/// that have the other.
	/// </summary>
	[Serializable]
	public class OpposingKeywordPair
	{
		public KeywordGameData First
		{
			get { return m_first ?? KeywordGameData.Empty; }
			private set { m_first = value; }
		}

		public KeywordGameData Second
		{
			get { return m_second ?? KeywordGameData.Empty; }
			private set { m_second = value; }
		}

		private KeywordGameData m_first;
		private KeywordGameData m_second;
	}
}
