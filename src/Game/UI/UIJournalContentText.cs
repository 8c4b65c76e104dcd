using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The text of the entry open in the journal, with its title.
	/// </summary>
	public class UIJournalContentText : OnyxBehavior
	{
		public string Title { get; private set; }

		public virtual bool CanBeRenamed
		{
			get { return false; }
		}

		/// <summary>
		/// Called when the player gives the entry a new title.
		/// </summary>
		public virtual void NotifyNameChanged(string newName)
		{
			Title = newName;
		}
	}
}
