/*
 * Holds the numbers of an accrued-resource trait: its cap, its starting amount and its
 * self-empower restore count. All three default to 0, so the shared Empty instance reports a
 * MaxResource of 0.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AccruedResourceTraitComponent : GameDataComponent
	{
		public static AccruedResourceTraitComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AccruedResourceTraitComponent();
				}
				return s_empty;
			}
		}

		public int MaxResource { get; private set; }
		public int StartingResource { get; private set; }
		public int SelfEmpowerRestoreCount { get; private set; }

		private static AccruedResourceTraitComponent s_empty = null;
	}
}
