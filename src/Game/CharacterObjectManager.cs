using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Destroys characters for the game, telling listeners first so they can let go of them.
	/// </summary>
	public class CharacterObjectManager : SingletonBehavior<CharacterObjectManager>
	{
		public OnyxEvent<GameObject> OnCharacterDestroyed = new OnyxEvent<GameObject>();

		/// <summary>
		/// Raises OnCharacterDestroyed, then destroys the character after the delay in seconds.
		/// </summary>
		public void DestroyCharacter(GameObject character, float delay = 0f)
		{
			if (character == null)
			{
				return;
			}
			OnCharacterDestroyed.Trigger(character);
			if (delay > 0f)
			{
				Object.Destroy(character, delay);
			}
			else
			{
				Object.Destroy(character);
			}
		}
	}
}
