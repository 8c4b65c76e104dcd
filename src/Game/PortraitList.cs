/*
 * ScriptableObject asset that holds an array of portraits.
 */
using UnityEngine;

namespace Game 
{
	public class PortraitList : ScriptableObject 
	{
		public Portrait[] portraits;
	}
}
