using Onyx;

namespace Game.UI
{
	/// <summary>
	/// The journal window; its list of entries is refreshed when an entry changes.
	/// </summary>
	public class UIJournalManager : UISingletonHudWindow<UIJournalManager>
	{
		private readonly OnyxEvent m_onItemsRefreshed = new OnyxEvent();

		public void RefreshItems()
		{
			m_onItemsRefreshed.Trigger();
		}
	}
}
