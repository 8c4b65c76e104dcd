namespace Game.UI
{
	/// <summary>
	/// Content of a tree list entry that fills in child entries below it when it is opened.
	/// </summary>
	public interface ITreeListContentWithChildren : ITreeListContent
	{
		void LoadTreeListChildren(UITreeListItem intoItem);
	}
}
