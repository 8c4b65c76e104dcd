namespace Game
{
	/// <summary>
	/// A note the player writes in the journal: its title and text.
	/// </summary>
	public class NoteEntry
	{
		public string Title = string.Empty;
		public string Text = string.Empty;
	}
}
