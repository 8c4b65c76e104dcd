namespace Game.UI
{
	/// <summary>
	/// One step of a chain inside a character creation stage, shown one at a time.
	/// </summary>
	public interface ISubcontroller
	{
		/// <summary>
		/// The step after this one; false when this is the last.
		/// </summary>
		bool TryGetNext(out ISubcontroller nextSubController);

		void Show();

		void Hide();
	}
}
