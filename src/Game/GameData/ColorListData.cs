using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The colours offered for one colour region; for one subrace, or for all when none is set.
	/// </summary>
	[Serializable]
	public class ColorListData
	{
		public CharacterColorType ColorType;
		public SubraceGameData Subrace;
		public List<Color> Colors = new List<Color>();
	}
}
