using Onyx;

namespace Game.UI
{
	public class UIJournalContentText : OnyxBehavior
	{
	}
}
