namespace Game.UI
{
	/// <summary>
	/// What a tree list entry shows.
	/// </summary>
	public interface ITreeListContent
	{
		string GetTreeListDisplayName();
	}
}
