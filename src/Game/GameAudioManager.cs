using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// The game's audio in a level, with the audio settings it plays by.
	/// </summary>
	public class GameAudioManager : SingletonBehavior<GameAudioManager>
	{
		public AudioSettingsGameData settingsData = AudioSettingsGameData.Empty;
	}
}
