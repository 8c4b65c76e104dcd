using UnityEngine;

namespace Game
{
	/// <summary>
	/// A breakable object, destroyed once its Health runs out.
	/// </summary>
	public class Destructible : MonoBehaviour
	{
		public bool IsDestroyed
		{
			get
			{
				Health health = GetComponent<Health>();
				return health != null && health.IsDead;
			}
		}
	}
}
