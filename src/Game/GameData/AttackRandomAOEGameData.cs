/*
 * Random area attack data that adds nothing to AttackAOEGameData except its own identifier
 * constants and a shared Empty instance. The constants are declared with new to hide the base
 * ones, and Empty is built and initialized once.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackRandomAOEGameData : AttackAOEGameData
	{
		public new const string DataTypeID = "cdbcb9b3-8fc2-4edf-a4be-676f39d05e53";
		public new const string BundleName = "attacks";

		public AttackRandomAOEGameData() {}

		public new static AttackRandomAOEGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackRandomAOEGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static AttackRandomAOEGameData s_empty = null;
	}
}
