using System;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A widget that follows the selection of the nearest selector of T above it: it is told the
	/// selection when it starts, each time it is enabled again, and each time the selection changes.
	/// </summary>
	public class UIParentSelectorListener<T> : OnyxBehavior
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
				FindParent();
			}
		}

		public virtual void FindParent()
		{
			m_parentFound = true;
			FindAndSubscribe(ref m_parentSelector, transform, NotifyParentSelection, false);
		}

		private void NotifyParentSelection()
		{
			NotifySelectionChanged(m_parentSelector != null ? m_parentSelector.SelectedObject : default(T));
		}

		protected virtual void NotifySelectionChanged(T selection)
		{
		}

		/// <summary>
		/// Moves the handler from the selector held in parent to the nearest selector of T above
		/// from (from itself first when includeSelf is set), and stores that selector in parent.
		/// </summary>
		public static void FindAndSubscribe(ref ISelectAnObject<T> parent, Transform from, Action handler, bool includeSelf)
		{
			if (parent != null)
			{
				parent.OnSelectedObjectChanged.UnsubscribeSafe(handler);
			}
			parent = Find(from, includeSelf);
			if (parent != null)
			{
				parent.OnSelectedObjectChanged.Subscribe(handler);
			}
		}

		public static ISelectAnObject<T> Find(Transform from, bool includeSelf)
		{
			for (Transform current = includeSelf ? from : from.parent; current != null; current = current.parent)
			{
				ISelectAnObject<T> selector = current.GetComponent<ISelectAnObject<T>>();
				if (selector != null)
				{
					return selector;
				}
			}
			return null;
		}
	}
}
