/*
 * Holds one float Duration, zero until set; Empty is a single shared instance created on first
 * read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class RecoveryTimeComponent : GameDataComponent
	{
		public static RecoveryTimeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RecoveryTimeComponent();
				}
				return s_empty;
			}
		}

		public float Duration { get; private set; }


		private static RecoveryTimeComponent s_empty = null;
	}
}
