using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The game's audio in a level, with the audio settings it plays by.
	/// </summary>
	public class GameAudioManager : SingletonBehavior<GameAudioManager>
	{
		/// <summary>
		/// The kinds of sound with a volume of their own.
		/// </summary>
		public enum SoundCategory
		{
			Master,
			Music,
			Effects,
			Voice
		}

		public AudioSettingsGameData settingsData = AudioSettingsGameData.Empty;
	}
}
