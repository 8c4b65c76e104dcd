using System.Collections.Generic;
using System.ComponentModel;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The options of one game: difficulty, challenges, the player's switches and camera settings.
	/// </summary>
	public class GameMode
	{
		public enum KillCamFrequency
		{
			Never,
			LastOnly,
			Always,
		}

		public enum KillCamFlavorMode
		{
			AllOn,
			PartyOnly,
			EnemiesOnly,
			AllOff,
		}

		public GameDifficulty Difficulty = GameDifficulty.Normal;

		public BindingList<GodChallengeGameData> EnabledGodChallenges = new BindingList<GodChallengeGameData>();

		private LevelScalingOption m_levelScaling = LevelScalingOption.None;

		/// <summary>
		/// Whether creatures scale with the party. A change raises GameState.OnLevelScalingChanged.
		/// </summary>
		public LevelScalingOption LevelScaling
		{
			get { return m_levelScaling; }
			set
			{
				if (m_levelScaling == value)
				{
					return;
				}
				m_levelScaling = value;
				GameState.OnLevelScalingChanged.Trigger(value);
			}
		}

		/// <summary>
		/// Every attack roll is made as by an expert: the interface's recommendations are hidden.
		/// </summary>
		public bool Expert;

		/// <summary>
		/// One save only, deleted when the party dies.
		/// </summary>
		public bool TrialOfIron;

		/// <summary>
		/// The game speed while in combat.
		/// </summary>
		public float CombatSpeed = 1f;

		private const string CombatSpeedPrefsKey = "CombatSpeed";

		public AutoPauseOptions AutoPause = new AutoPauseOptions();

		public KillCamFrequency KillCamEnemyKilledFrequency = KillCamFrequency.LastOnly;
		public KillCamFrequency KillCamEnemyGibbedFrequency = KillCamFrequency.LastOnly;
		public KillCamFrequency KillCamFriendlyKnockedOutFrequency = KillCamFrequency.Never;
		public KillCamFrequency KillCamFriendlyKilledFrequency = KillCamFrequency.Always;
		public KillCamFlavorMode KillCamFlavorDisplayMode = KillCamFlavorMode.AllOn;

		private readonly bool[] m_boolOptions = new bool[(int)GameOption.BoolOption.Count];

		public GameMode()
		{
			SetOption(GameOption.BoolOption.GIBS, true);
			SetOption(GameOption.BoolOption.USE_SMART_CAMERA, true);
		}

		public bool GetOption(GameOption.BoolOption option)
		{
			return m_boolOptions[(int)option];
		}

		public void SetOption(GameOption.BoolOption option, bool value)
		{
			m_boolOptions[(int)option] = value;
		}

		/// <summary>
		/// Keeps the options that outlast a game in the player's preferences.
		/// </summary>
		public void SaveToPrefs()
		{
			PlayerPrefs.SetFloat(CombatSpeedPrefsKey, CombatSpeed);
			PlayerPrefs.Save();
		}
	}
}
