using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The chanter's trait: the phrases the character knows, and the phrases it has built up to
	/// spend on invocations.
	/// </summary>
	[Serializable]
	public class ChanterTrait : GenericAbility
	{
		[NonSerialized]
		private readonly List<PhraseGameData> m_knownPhrases = new List<PhraseGameData>();
		[NonSerialized]
		private int m_phraseCount;

		/// <summary>
		/// The built-up phrases the character can spend.
		/// </summary>
		public int PhraseCount
		{
			get { return m_phraseCount; }
		}

		public IEnumerable<PhraseGameData> GetKnownPhrases()
		{
			return m_knownPhrases;
		}

		public bool HasKnownPhrase(GameDataObject phrase)
		{
			PhraseGameData phraseData = phrase as PhraseGameData;
			return phraseData != null && m_knownPhrases.Contains(phraseData);
		}

		/// <summary>
		/// Forgets the known phrases. On a respec the built-up phrases go as well.
		/// </summary>
		public void ClearKnownPhrases(bool respec)
		{
			m_knownPhrases.Clear();
			if (respec)
			{
				m_phraseCount = 0;
			}
		}

		/// <summary>
		/// Adds built-up phrases.
		/// </summary>
		public void RestoreResource(int amount)
		{
			m_phraseCount = System.Math.Max(0, m_phraseCount + amount);
		}

		public override void HandleOnCombatEnd()
		{
			base.HandleOnCombatEnd();
			m_phraseCount = 0;
		}
	}
}
