/*
 * Holds an ability's audio setting, the CastTimeParam name, which defaults to an empty string; the
 * lazily built Empty instance carries that default.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AbilityAudioComponent : GameDataComponent
	{
		public static AbilityAudioComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AbilityAudioComponent();
				}
				return s_empty;
			}
		}

		public string CastTimeParam { get; private set; } = string.Empty;


		private static AbilityAudioComponent s_empty = null;
	}
}
