/*
 * Holds the global status effect tables: per-type data, keyword-to-chatter pairs and event
 * strings. Each array starts empty rather than null, and the shared Empty instance is created
 * lazily on first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class StatusEffectManagerComponent : GameDataComponent
	{
		public static StatusEffectManagerComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectManagerComponent();
				}
				return s_empty;
			}
		}

		public StatusEffectTypeData[] StatusEffectTypeData { get; private set; } = new StatusEffectTypeData[0];
		public KeywordChatter[] KeywordToChatter { get; private set; } = new KeywordChatter[0];
		public StatusEffectEventStrings[] EventStrings { get; private set; } = new StatusEffectEventStrings[0];


		private static StatusEffectManagerComponent s_empty = null;
	}
}
