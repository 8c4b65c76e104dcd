using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An ability whose beam swaps the places of its owner and the creature the beam hits.
	/// </summary>
	public class GenericAbilityWithPositionSwapGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "5d0c7a3e-2f41-4b8e-9c16-7e3a9d25b184";
		public new const string BundleName = "abilities";

		public GenericAbilityWithPositionSwapGameData() {}

		public new static GenericAbilityWithPositionSwapGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericAbilityWithPositionSwapGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static GenericAbilityWithPositionSwapGameData s_empty = null;
	}
}
