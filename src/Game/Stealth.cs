using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Which characters are sneaking. A character leaving stealth can linger in it for a moment,
	/// which counts for those asking with the linger.
	/// </summary>
	public static class Stealth
	{
		private class State
		{
			public bool InStealth;
			public float LingerUntil;
		}

		private static readonly Dictionary<GameObject, State> s_states = new Dictionary<GameObject, State>();

		public static bool IsInStealthMode(GameObject character, bool includeLinger)
		{
			State state;
			if (character == null || !s_states.TryGetValue(character, out state))
			{
				return false;
			}
			return state.InStealth || (includeLinger && Time.time < state.LingerUntil);
		}

		/// <summary>
		/// Puts the character in stealth or takes it out; leaving with linger keeps it counted as
		/// sneaking for the linger time.
		/// </summary>
		public static void SetInStealthMode(GameObject character, bool inStealth, bool linger)
		{
			if (character == null)
			{
				return;
			}
			State state;
			if (!s_states.TryGetValue(character, out state))
			{
				if (!inStealth)
				{
					return;
				}
				state = new State();
				s_states.Add(character, state);
			}
			if (state.InStealth && !inStealth && linger)
			{
				state.LingerUntil = Time.time + GlobalGameSettingsGameData.Instance.StealthLingerDuration;
			}
			state.InStealth = inStealth;
			if (!inStealth && !linger)
			{
				s_states.Remove(character);
			}
		}
	}
}
