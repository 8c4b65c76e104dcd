/*
 * ScriptableObject asset of loading tips, with optional restrictions by loading-screen area, act
 * or map name, plus array-style indexing.
 */
using UnityEngine;
using Game.GameData;

namespace Game
{
	public class LoadingTipList : ScriptableObject
	{
		public LoadingTip[] Tips = new LoadingTip[0];

		public LoadingScreenType Area;
		public bool RestrictByArea;
		[HideInInspector]
		public int Act = 1;
		[HideInInspector]
		public bool RestrictByAct;
		public string MapName = string.Empty;
		public bool RestrictByMapName;

		public LoadingTip this[int index]
		{
			get { return Tips[index]; }
			set { Tips[index] = value; }
		}

		public int Length { get { return Tips.Length; } }
	}
}
