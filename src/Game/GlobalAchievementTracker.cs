using System;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// What the player has achieved across all games, kept in the player's preferences: the
	/// challenges completed and the new-game bonus points earned.
	/// </summary>
	public static class GlobalAchievementTracker
	{
		private const string CompletedGodChallengesKey = "CompletedGodChallenges";
		private const string NewGameBonusPointsKey = "NewGameBonusPoints";

		public static bool IsGodChallengeCompleted(GodChallengeGameData godChallenge)
		{
			if (DataObject.IsNullOrEmpty(godChallenge))
			{
				return false;
			}
			return Array.IndexOf(GetCompletedIDs(), godChallenge.ID.ToString()) >= 0;
		}

		/// <summary>
		/// The completed challenges of the type; None counts every type.
		/// </summary>
		public static int GetCompletedGodChallengeCount(GodChallengeType type)
		{
			int count = 0;
			foreach (GodChallengeGameData godChallenge in CustomGameDataLookup.GetAllGodChallenges())
			{
				if ((type == GodChallengeType.None || godChallenge.Type == type) && IsGodChallengeCompleted(godChallenge))
				{
					count++;
				}
			}
			return count;
		}

		public static void CompleteGodChallenge(GodChallengeGameData godChallenge)
		{
			if (DataObject.IsNullOrEmpty(godChallenge) || IsGodChallengeCompleted(godChallenge))
			{
				return;
			}
			string completed = PlayerPrefs.GetString(CompletedGodChallengesKey, string.Empty);
			PlayerPrefs.SetString(CompletedGodChallengesKey, string.IsNullOrEmpty(completed) ? godChallenge.ID.ToString() : completed + ";" + godChallenge.ID);
		}

		public static int GetTotalNewGameBonusPoints()
		{
			return PlayerPrefs.GetInt(NewGameBonusPointsKey, 0);
		}

		private static string[] GetCompletedIDs()
		{
			return PlayerPrefs.GetString(CompletedGodChallengesKey, string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
