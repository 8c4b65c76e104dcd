/*
 * Holds the ability-wide values that AbilitySettingsGameData forwards. Anything left unassigned
 * keeps the defaults set here, so Empty reports a chant radius of 4, no fizzle effect, chest
 * attachment and no opposing pairs.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AbilitySettingsComponent : GameDataComponent
	{
		public static AbilitySettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AbilitySettingsComponent();
				}
				return s_empty;
			}
		}

		public float ChantRadius { get; private set; } = 4f;
		public string FizzleEffect { get; private set; } = string.Empty;
		public EffectAttachType FizzleAttachPoint { get; private set; } = EffectAttachType.Chest;
		public OpposingKeywordPair[] OpposingKeywords { get; private set; } = new OpposingKeywordPair[0];


		private static AbilitySettingsComponent s_empty = null;
	}
}
