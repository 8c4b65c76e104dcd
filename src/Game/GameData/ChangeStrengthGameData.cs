using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// How strongly a character resists being changed, such as by theft.
	/// </summary>
	public class ChangeStrengthGameData : GameDataObject
	{
		public const string DataTypeID = "f028952a-d8d0-4860-9636-82b674676c35";
		public const string BundleName = "characters";

		public ChangeStrengthGameData() {}

		public static ChangeStrengthGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChangeStrengthGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static ChangeStrengthGameData s_empty = null;
	}
}
