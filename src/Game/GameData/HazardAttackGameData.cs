/*
 * Declares hazard attacks as their own attack record type. The new keyword hides the base type's
 * DataTypeID, BundleName and Empty, so code naming HazardAttackGameData gets these values and its
 * own shared empty HazardAttackGameData.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class HazardAttackGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "1a6ceeef-478f-4232-b3f1-345dcc1630ec";
		public new const string BundleName = "attacks";

		public HazardAttackGameData() {}

		public new static HazardAttackGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new HazardAttackGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static HazardAttackGameData s_empty = null;
	}
}
