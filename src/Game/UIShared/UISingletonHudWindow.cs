using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A HUD window of which the scene holds one; it registers itself as the instance when it wakes.
	/// </summary>
	public class UISingletonHudWindow<T> : MonoBehaviour where T : UISingletonHudWindow<T>
	{
		public static T Instance { get; private set; }

		protected virtual void Awake()
		{
			Instance = (T)this;
		}

		protected virtual void OnDestroy()
		{
			if (Instance == this)
			{
				Instance = null;
			}
		}
	}
}
