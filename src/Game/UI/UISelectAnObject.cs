using Onyx;

namespace Game.UI
{
	/// <summary>
	/// A widget that holds a selection assigned from outside and raises OnSelectedObjectChanged when
	/// it changes.
	/// </summary>
	public class UISelectAnObject<T> : OnyxBehavior, ISelectAnObjectMutable<T>
	{
		private T m_selectedObject;
		private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

		public T SelectedObject
		{
			get { return m_selectedObject; }
			set
			{
				if (!Equals(m_selectedObject, value))
				{
					m_selectedObject = value;
					m_onSelectedObjectChanged.Trigger();
					NotifySelectionChanged(m_selectedObject);
				}
			}
		}

		public OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		protected virtual void NotifySelectionChanged(T selection)
		{
		}
	}
}
