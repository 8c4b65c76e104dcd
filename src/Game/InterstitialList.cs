/*
 * ScriptableObject asset holding interstitial entries, each pairing voice-over and music clips
 * with a portrait path and notification text.
 */
using UnityEngine;

namespace Game
{
	public class InterstitialList : ScriptableObject
	{
		[System.Serializable]
		public class Interstitial
		{
			public AudioClip VoiceOver;
			public AudioClip Music;

			[ResourcesImageProperty]
			public string Portrait;

			public AreaNotificationsDatabaseString Text = new AreaNotificationsDatabaseString();
		}

		public Interstitial[] Interstitials;
	}
}
