using System.Collections.Generic;
using Game.GameData;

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

		public List<GodChallengeGameData> EnabledGodChallenges = new List<GodChallengeGameData>();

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
	}
}
