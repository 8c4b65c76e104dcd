using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The name of a visual state a character's materials can be put in.
	/// </summary>
	public class VisualStateNameGameData : GameDataObject
	{
		public const string DataTypeID = "cc2fb3a7-d44f-4030-940c-d1823a4293fb";
		public const string BundleName = "characters";

		public VisualStateNameGameData() {}

		public static VisualStateNameGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new VisualStateNameGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static VisualStateNameGameData s_empty = null;
	}
}
