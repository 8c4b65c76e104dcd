namespace Game.UI
{
	/// <summary>
	/// A selector whose selection can be assigned from outside, as a populator does for each clone.
	/// </summary>
	public interface ISelectAnObjectMutable<T> : ISelectAnObject<T>
	{
		new T SelectedObject { get; set; }
	}
}
