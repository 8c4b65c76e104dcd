/*
 * Holds the list of summon paths for a summoning attack; it defaults to an empty array rather than
 * null, so callers can loop over it directly.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackSummonComponent : GameDataComponent
	{
		public static AttackSummonComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackSummonComponent();
				}
				return s_empty;
			}
		}

		public SummonPath[] SummonFileList { get; private set; } = new SummonPath[0];


		private static AttackSummonComponent s_empty = null;
	}
}
