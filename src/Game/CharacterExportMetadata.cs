namespace Game
{
	public class CharacterExportMetadata
	{
	}
}
