/*
 * Holds a chanter phrase's duration, linger time, status effects and learning level, which starts
 * at 1.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class PhraseComponent : GameDataComponent
	{
		public static PhraseComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PhraseComponent();
				}
				return s_empty;
			}
		}

		public float Duration { get; private set; }
		public float Linger { get; private set; }
		/// <summary>
		/// Starts as an empty list, so a phrase with no effects yields an empty list, not null.
		/// </summary>
		public List<StatusEffectGameData> StatusEffects { get; private set; } = new List<StatusEffectGameData>();

		/// <summary>
		/// The chanter level at which the phrase is learned.
		/// </summary>
		public int Level { get; private set; } = 1;


		private static PhraseComponent s_empty = null;
	}
}
