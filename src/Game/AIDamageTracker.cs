/*
 * Plain record that pairs a damage amount with a timestamp.
 */
using UnityEngine;

namespace Game
{
	public class AIDamageTracker
	{
		public float Damage;
		public float Timestamp;
	}
}
