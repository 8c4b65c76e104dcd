using System;
using System.Collections.Generic;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// A chanter's phrase being chanted: the origin of the effects it puts on its targets, which
	/// last as long as the phrase.
	/// </summary>
	public class Phrase : IStatusEffectOrigin
	{
		private readonly Guid m_uniqueID = Guid.NewGuid();

		public Phrase(PhraseGameData data, GameObject owner, float duration)
		{
			PhraseData = data;
			Owner = owner;
			Duration = duration;
		}

		public PhraseGameData PhraseData { get; private set; }

		public GameObject Owner { get; private set; }

		/// <summary>
		/// How long the phrase's effects last, in seconds.
		/// </summary>
		public float Duration { get; private set; }

		public Guid GetUniqueID()
		{
			return m_uniqueID;
		}

		public IStatusEffectOrigin GetOrigin()
		{
			return null;
		}

		public GameObject GetStatusEffectOriginGameObjectOwner()
		{
			return Owner;
		}

		public float GetStatusEffectDurationOverride()
		{
			return Duration;
		}

		public void OnEffectClear(StatusEffectInstance statusEffect)
		{
		}

		public bool HasKeyword(KeywordGameData keyword)
		{
			return false;
		}

		public IEnumerable<KeywordGameData> GetKeywords()
		{
			yield break;
		}

		public bool HasAdditionalStatusEffectKeyword(KeywordGameData keyword)
		{
			return false;
		}

		public IEnumerable<KeywordGameData> GetAdditionalStatusEffectKeywords()
		{
			yield break;
		}

		public string GetName(Gender gender)
		{
			return PhraseData != null ? PhraseData.ToString() : string.Empty;
		}

		public SpriteKey GetSpriteIcon()
		{
			return SpriteKey.Empty;
		}

		public FormattableTarget GetSelfTarget()
		{
			return StatBlockUtils.TARGET_SELF;
		}
	}
}
