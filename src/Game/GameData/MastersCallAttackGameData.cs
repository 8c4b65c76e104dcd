/*
 * An attack record type with its own type ID and bundle, adding nothing beyond its base attack
 * data.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class MastersCallAttackGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "bab1a214-b50e-4e3f-b29b-54b24806334b";
		public new const string BundleName = "attacks";

		public MastersCallAttackGameData() {}

		/// <summary>
		/// The new keyword hides the base Empty, so this type gets its own shared empty instance.
		/// </summary>
		public new static MastersCallAttackGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MastersCallAttackGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static MastersCallAttackGameData s_empty = null;
	}
}
