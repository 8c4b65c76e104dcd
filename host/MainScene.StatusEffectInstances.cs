using Game;
using UnityEngine;

namespace Host
{
	public partial class MainScene
	{
		public StatusEffectManager PlayerStatusEffects { get; private set; }

		public StatusEffectManager HostileStatusEffects { get; private set; }

		/// <summary>
		/// A character prefab carries an InstanceID: saved status effects find their target and origin
		/// again by it.
		/// </summary>
		partial void BuildStatusEffectInstanceParts()
		{
			foreach (GameObject character in new[] { PlayerCharacter, Hostile })
			{
				if (character.GetComponent<InstanceID>() == null)
				{
					character.AddComponent<InstanceID>();
				}
			}
			m_started.Add("InstanceID on '" + PlayerCharacter.name + "' and '" + Hostile.name + "'");
			PlayerStatusEffects = PlayerCharacter.GetComponent<StatusEffectManager>();
			HostileStatusEffects = Hostile.GetComponent<StatusEffectManager>();
		}
	}
}
