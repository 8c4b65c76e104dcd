/*
 * Component with no data of its own; a TeleportAttackGameData links it, or this shared empty
 * instance when none is attached.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class TeleportAttackComponent : GameDataComponent
	{
		public static TeleportAttackComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TeleportAttackComponent();
				}
				return s_empty;
			}
		}



		private static TeleportAttackComponent s_empty = null;
	}
}
