/*
 * ScriptableObject asset that groups several loading tip lists into one array.
 */
using UnityEngine;

namespace Game
{
	public class LoadingTipListList : ScriptableObject
	{
		public LoadingTipList[] Lists;
	}
}
