using UnityEngine;

namespace Game
{
	/// <summary>
	/// Plays the sounds of abilities: casting, cast interruptions, hits and impacts. The audio
	/// engine plays nothing, so the sounds are asked for and not heard.
	/// </summary>
	public sealed class AbilityAudioManager
	{
		private static readonly AbilityAudioManager s_instance = new AbilityAudioManager();

		public static AbilityAudioManager Instance
		{
			get { return s_instance; }
		}

		/// <summary>
		/// Sets a real-time audio parameter, such as the cast progress, on the owner's sounds.
		/// </summary>
		public void SetRTPCValue(string parameter, float value, GameObject owner)
		{
		}

		public void PlayEndCastEarly(GenericAbility ability, GameObject owner)
		{
		}

		public void PlayHit(GenericAbility ability, GameObject target)
		{
		}

		public void PlayImpact(GenericAbility ability, Vector3 position)
		{
		}
	}
}
