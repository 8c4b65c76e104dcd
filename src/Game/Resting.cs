/*
 * Resting advances the world clock first, even when no party manager exists, then tells each
 * active member's stats and abilities to handle the rest.
 */
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Rests the party: the clock jumps ahead by the rest's length and each active member rests.
	/// </summary>
	public static class Resting
	{
		public static void Rest(RestMode mode, MovieType movie)
		{
			if (WorldTime.Instance != null)
			{
				WorldTime.Instance.AdvanceTime(GameTimeInterval.FromHours(WorldTimeSettings.TimeComponent.RestHours), WorldTimeJumpType.Rest);
			}
			if (PartyManager.Instance == null)
			{
				return;
			}
			// Only RestMode.Camp passes false; every other mode passes true.
			bool fullRestore = mode != RestMode.Camp;
			List<PartyMember> members = PartyManager.Instance.GetActivePartyMembers();
			for (int i = 0; i < members.Count; i++)
			{
				CharacterStats stats = members[i].GetComponent<CharacterStats>();
				// A member lacking CharacterStats or AbilityList skips that step but still gets
				// the other.
				if (stats != null)
				{
					stats.HandleGameOnResting(fullRestore);
				}
				AbilityList abilities = members[i].GetComponent<AbilityList>();
				if (abilities != null)
				{
					for (int j = 0; j < abilities.Abilities.Count; j++)
					{
						abilities.Abilities[j].HandleOnRest();
					}
				}
			}
		}
	}
}
