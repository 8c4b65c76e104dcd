/*
 * Holds firearm reload data. ClipSize defaults to 1 and the reload times to 0, so Empty reports a
 * clip of one and zero reload times.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackFirearmComponent : GameDataComponent
	{
		public static AttackFirearmComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackFirearmComponent();
				}
				return s_empty;
			}
		}

		public int ClipSize { get; private set; } = 1;
		public float ReloadTime { get; private set; }
		public float ReloadAnimationEndTime { get; private set; }
		public FirearmType FirearmType { get; private set; }


		private static AttackFirearmComponent s_empty = null;
	}
}
