using Onyx;

namespace Game
{
	/// <summary>
	/// A character's own sounds, played by name, such as its death cry. The audio engine plays
	/// nothing, so the sounds are asked for and not heard.
	/// </summary>
	public class AudioBank : OnyxBehavior
	{
		public void PlayFrom(string soundName)
		{
		}
	}
}
