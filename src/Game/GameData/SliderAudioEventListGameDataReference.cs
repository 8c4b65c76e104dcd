namespace Game.GameData
{
	public class SliderAudioEventListGameDataReference
	{
	}
}
