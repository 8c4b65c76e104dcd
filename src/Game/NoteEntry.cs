namespace Game
{
	public class NoteEntry
	{
	}
}
