/*
 * The aura kind of area attack. It adds no members to AttackAOEGameData, only new constants and
 * its own Empty placeholder, which hide the base ones when read through this type.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackAuraGameData : AttackAOEGameData
	{
		public new const string DataTypeID = "3b2afecc-69b3-4914-95c6-e789d0368881";
		public new const string BundleName = "attacks";

		public AttackAuraGameData() {}

		public new static AttackAuraGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackAuraGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static AttackAuraGameData s_empty = null;
	}
}
