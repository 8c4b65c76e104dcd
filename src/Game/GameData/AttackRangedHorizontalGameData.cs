/*
 * Horizontal ranged attack data that inherits all of AttackRangedGameData's component linking and
 * forwarding. It adds only its own hiding identifier constants and a separate shared Empty
 * instance, initialized once when first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackRangedHorizontalGameData : AttackRangedGameData
	{
		public new const string DataTypeID = "0ab5e484-23c9-4fcc-8c5c-faf1cecac820";
		public new const string BundleName = "attacks";

		public AttackRangedHorizontalGameData() {}

		public new static AttackRangedHorizontalGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackRangedHorizontalGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static AttackRangedHorizontalGameData s_empty = null;
	}
}
