/*
 * Publishes the most recently awakened instance through the static Instance property. On destroy
 * it clears the property only if it still points to this object.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Game
{
	public class InterstitialContainer : MonoBehaviour
	{
		private static InterstitialContainer s_Instance;
		public static InterstitialContainer Instance { get { return s_Instance; } }

		public InterstitialList Interstitials;

		private void Awake()
		{
			s_Instance = this;
		}

		private void OnDestroy()
		{
			if( s_Instance == this )
			{
				s_Instance = null;
			}
			ComponentUtils.NullOutObjectReferences( this );
		}
	}
}
