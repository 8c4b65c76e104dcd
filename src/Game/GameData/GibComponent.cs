/*
 * Holds a gib record's data: its KeywordEffect list, empty by default, and the attach point,
 * EffectAttachType.Chest unless set.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GibComponent : GameDataComponent
	{
		public static GibComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GibComponent();
				}
				return s_empty;
			}
		}

		public KeywordEffect[] Effects { get; private set; } = new KeywordEffect[0];
		public EffectAttachType AttachPoint { get; private set; } = EffectAttachType.Chest;


		private static GibComponent s_empty = null;
	}
}
