/*
 * Exposes one settings object, found through ResourceManager and cached per load version, and
 * forwards its component's values. GetOpposingKeywords walks the OpposingKeywords pairs to collect
 * the opposite of each given keyword. AssignComponentLinks must have run before any forwarding
 * getter or GetOpposingKeywords is used, since the component property starts out null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Ability-wide settings: the chant radius, the spell fizzle effect and which keywords oppose
	/// each other.
	/// </summary>
	public class AbilitySettingsGameData : GameDataObject
	{
		public const string DataTypeID = "72bf6503-a64f-440f-b2d9-db28f5d6ee67";
		public const string BundleName = "global";

		public AbilitySettingsGameData() {}

		public static AbilitySettingsGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AbilitySettingsGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// The first loaded AbilitySettingsGameData; Empty when none is loaded.
		/// </summary>
		public static AbilitySettingsGameData Instance
		{
			get
			{
				// The cache is refreshed whenever ResourceManager.LoadVersion differs from the
				// version it was filled under. For example, after a load at version 3 the object
				// stays cached; once the version becomes 4, the next read queries again. The -1
				// start value forces a query on the first read.
				if (s_instance == null || s_instanceLoadVersion != ResourceManager.LoadVersion)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<AbilitySettingsGameData>();
					s_instanceLoadVersion = ResourceManager.LoadVersion;
				}
				// When no object is loaded, s_instance stays null and Empty is returned. Every
				// later read therefore queries again until an object appears.
				return s_instance ?? Empty;
			}
		}

		public AbilitySettingsComponent AbilitySettingsComponent { get; private set; }

		public float ChantRadius { get { return AbilitySettingsComponent.ChantRadius; } }
		public string FizzleEffect { get { return AbilitySettingsComponent.FizzleEffect; } }
		public EffectAttachType FizzleAttachPoint { get { return AbilitySettingsComponent.FizzleAttachPoint; } }
		public OpposingKeywordPair[] OpposingKeywords { get { return AbilitySettingsComponent.OpposingKeywords; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AbilitySettingsComponent = GetComponent(typeof(AbilitySettingsComponent)) as AbilitySettingsComponent;
			if (AbilitySettingsComponent == null) AbilitySettingsComponent = Game.GameData.AbilitySettingsComponent.Empty;
		}

		/// <summary>
		/// The keywords that oppose any of the given ones.
		/// </summary>
		public IEnumerable<KeywordGameData> GetOpposingKeywords(IEnumerable<KeywordGameData> keywords)
		{
			// The result is built eagerly as a list, so an empty input yields an empty sequence
			// and the pairs are not read at all.
			List<KeywordGameData> result = new List<KeywordGameData>();
			foreach (KeywordGameData keyword in keywords)
			{
				for (int i = 0; i < OpposingKeywords.Length; i++)
				{
					OpposingKeywordPair pair = OpposingKeywords[i];
					// A pair matches on either side, compared with ==. For pairs (A,B) and (C,A),
					// the input [A] yields B from the first pair and C from the second.
					KeywordGameData opposing = pair.First == keyword ? pair.Second : (pair.Second == keyword ? pair.First : null);
					// Null or empty partners are skipped. A keyword found twice is kept only once,
					// in order of first discovery: for the input [A,B] with those pairs, the
					// result is B, C, A.
					if (!DataObject.IsNullOrEmpty(opposing) && !result.Contains(opposing))
					{
						result.Add(opposing);
					}
				}
			}
			return result;
		}

		private static AbilitySettingsGameData s_empty = null;
		private static AbilitySettingsGameData s_instance = null;
		private static int s_instanceLoadVersion = -1;
	}
}
