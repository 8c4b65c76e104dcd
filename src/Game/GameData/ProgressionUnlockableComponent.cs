/*
 * Carries no data of its own; Empty is one shared instance, created on first read and reused by
 * every caller.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ProgressionUnlockableComponent : GameDataComponent
	{
		public static ProgressionUnlockableComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ProgressionUnlockableComponent();
				}
				return s_empty;
			}
		}

		private static ProgressionUnlockableComponent s_empty = null;
	}
}
