using System;

namespace Game.GameData
{
	/// <summary>
	/// The line a character speaks when a status effect with the keyword lands on it.
	/// </summary>
	[Serializable]
	public class KeywordChatter
	{
		public KeywordGameData Keyword
		{
			get { return m_keyword ?? KeywordGameData.Empty; }
			private set { m_keyword = value; }
		}

		public ChatterEventType Chatter { get; private set; }

		private KeywordGameData m_keyword;
	}
}
