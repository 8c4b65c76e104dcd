using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The skills the game's rules name, and the rules on them: how party members assist each
	/// other's skills, how hard stealing an item is.
	/// </summary>
	public static class SkillManager
	{
		public class StealthSettingsData
		{
			/// <summary>
			/// How much farther a character hears a sneaking one that moves.
			/// </summary>
			public float HearingMovementRatio = 2f;
		}

		/// <summary>
		/// The skill points of other party members that make one level of assistance.
		/// </summary>
		public const int AssistPointsPerLevel = 4;

		private static readonly StealthSettingsData s_stealthSettings = new StealthSettingsData();

		private static readonly Dictionary<ItemFilterType, int> s_sleightOfHandItemModifiers = new Dictionary<ItemFilterType, int>
		{
			{ ItemFilterType.Weapons, 2 },
			{ ItemFilterType.Armor, 3 },
			{ ItemFilterType.Clothing, 1 },
			{ ItemFilterType.Quest, 4 },
		};

		public static StealthSettingsData StealthSettings
		{
			get { return s_stealthSettings; }
		}

		public static SkillGameData StealthSkill
		{
			get { return GlobalReferencesGameData.Instance.StealthSkill; }
		}

		public static SkillGameData SurvivalSkill
		{
			get { return GlobalReferencesGameData.Instance.SurvivalSkill; }
		}

		public static SkillGameData MechanicsSkill
		{
			get { return GlobalReferencesGameData.Instance.MechanicsSkill; }
		}

		public static SkillGameData SleightOfHandSkill
		{
			get { return GlobalReferencesGameData.Instance.SleightOfHandSkill; }
		}

		/// <summary>
		/// The levels the other active party members add to a party member's skill: one per
		/// AssistPointsPerLevel of their own skill. Also gives the points left over and the points
		/// still needed for the next level. Characters outside the party get no assistance.
		/// </summary>
		public static int GetAssistValue(SkillGameData skill, CharacterStats stats, out int leftoverAssistPoints, out int pointsUntilNextLevel, StatBreakdown breakdown)
		{
			int points = 0;
			if (stats != null && PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember(stats.gameObject))
			{
				foreach (PartyMember member in PartyManager.Instance.GetActivePartyMembers())
				{
					CharacterStats other = member != null ? member.GetComponent<CharacterStats>() : null;
					if (other != null && other != stats)
					{
						points += other.CalculateSkill(skill);
					}
				}
			}
			leftoverAssistPoints = points % AssistPointsPerLevel;
			pointsUntilNextLevel = AssistPointsPerLevel - leftoverAssistPoints;
			return points / AssistPointsPerLevel;
		}

		/// <summary>
		/// How much harder stealing an item of the kind is.
		/// </summary>
		public static int GetSleightOfHandItemModifier(ItemFilterType filterType)
		{
			int modifier;
			return s_sleightOfHandItemModifiers.TryGetValue(filterType, out modifier) ? modifier : 0;
		}

		/// <summary>
		/// How much more likely stealing an item of the kind is to be noticed.
		/// </summary>
		public static int GetSleightOfHandDetectionModifier(ItemFilterType filterType)
		{
			return GetSleightOfHandItemModifier(filterType) + 1;
		}
	}
}
