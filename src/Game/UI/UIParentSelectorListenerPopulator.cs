/*
 * Finds the nearest ISelectAnObject<T> above this object and subscribes to it, at the first use
 * from ParentSelector, CheckFindParent or Start. It then passes the selector's current object to
 * NotifySelectionChanged at Start, on each re-enable after Start and on every change. Subclasses
 * override NotifySelectionChanged to react. The subscription is removed on destroy.
 */
using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A populator that follows the selection of the nearest selector of T above it, as
	/// UIParentSelectorListener does.
	/// </summary>
	public class UIParentSelectorListenerPopulator<T> : UIPopulator
	{
		private ISelectAnObject<T> m_parentSelector;
		private bool m_parentFound;
		private bool m_started;

		protected ISelectAnObject<T> ParentSelector
		{
			get
			{
				CheckFindParent();
				return m_parentSelector;
			}
		}

		protected override void OnyxStart()
		{
			base.OnyxStart();
			m_started = true;
			CheckFindParent();
			NotifyParentSelection();
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			// Skips the enable that comes before Start, because Start sends the first notification
			// itself.
			if (m_started)
			{
				NotifyParentSelection();
			}
		}

		protected override void OnyxDestroy()
		{
			if (m_parentSelector != null)
			{
				m_parentSelector.OnSelectedObjectChanged.UnsubscribeSafe(NotifyParentSelection);
			}
			base.OnyxDestroy();
		}

		public void CheckFindParent()
		{
			if (!m_parentFound)
			{
				// The flag is set before the search, so the search runs at most once, even when it
				// finds nothing.
				m_parentFound = true;
				UIParentSelectorListener<T>.FindAndSubscribe(ref m_parentSelector, transform, NotifyParentSelection, false);
			}
		}

		private void NotifyParentSelection()
		{
			// With no selector, subclasses receive default(T), e.g. null when T is a class.
			NotifySelectionChanged(m_parentSelector != null ? m_parentSelector.SelectedObject : default(T));
		}

		protected virtual void NotifySelectionChanged(T selection)
		{
		}
	}
}
