/*
 * Component holding one float Duration, with a lazily created Empty instance that every caller
 * shares; Duration reads 0 there.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CastSpeedComponent : GameDataComponent
	{
		public static CastSpeedComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CastSpeedComponent();
				}
				return s_empty;
			}
		}

		public float Duration { get; private set; }


		private static CastSpeedComponent s_empty = null;
	}
}
