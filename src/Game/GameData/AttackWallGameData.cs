/*
 * Wall attack data that adds nothing to AttackBaseGameData beyond its own identifier constants,
 * which hide the base ones through new, and a separate shared Empty instance initialized once on
 * first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackWallGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "22cb35ef-4e99-4026-9328-dcea295cf3d5";
		public new const string BundleName = "attacks";

		public AttackWallGameData() {}

		public new static AttackWallGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackWallGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static AttackWallGameData s_empty = null;
	}
}
