/*
 * Holds a list of ability unlocks, an empty array by default rather than null; Empty creates one
 * shared instance on first read and returns it thereafter.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BaseProgressionTableComponent : GameDataComponent
	{
		public static BaseProgressionTableComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BaseProgressionTableComponent();
				}
				return s_empty;
			}
		}

		public UnlockableAbility[] AbilityUnlocks { get; private set; } = new UnlockableAbility[0];

		private static BaseProgressionTableComponent s_empty = null;
	}
}
