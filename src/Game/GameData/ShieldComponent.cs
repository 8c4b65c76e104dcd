/*
 * Holds a shield's deflect, reflex and accuracy bonuses as integers; all are zero until set, and
 * Empty shares one instance.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ShieldComponent : GameDataComponent
	{
		public static ShieldComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ShieldComponent();
				}
				return s_empty;
			}
		}

		public int DeflectBonus { get; private set; }
		public int ReflexBonus { get; private set; }
		public int AccuracyBonus { get; private set; }


		private static ShieldComponent s_empty = null;
	}
}
