/*
 * Holds the selected character and raises OnSelectedObjectChanged on every assignment. The
 * explicit Onyx.IMonoBehaviour members forward to the underlying Unity component's own properties.
 */
using UnityEngine;

namespace Game.UI
{
	public class UISelectionParent : MonoBehaviour, ISelectAnObjectMutable<CharacterStats>
	{
		private CharacterStats m_selectedCharacter;
		private Onyx.OnyxEvent m_onSelectedObjectChanged = new Onyx.OnyxEvent();

		public CharacterStats SelectedObject
		{
			get
			{
				return m_selectedCharacter;
			}
			set
			{
				m_selectedCharacter = value;
				// Fires without comparing the old and new values, so assigning the same character
				// again still notifies listeners.
				OnSelectedObjectChanged.Trigger();
			}
		}

		public Onyx.OnyxEvent OnSelectedObjectChanged
		{
			get { return m_onSelectedObjectChanged; }
		}

		bool Onyx.IMonoBehaviour.enabled
		{
			get
			{
				return base.enabled;
			}
			set
			{
				base.enabled = value;
			}
		}

		string Onyx.IMonoBehaviour.name
		{
			get
			{
				return base.name;
			}
			set
			{
				base.name = value;
			}
		}

		GameObject Onyx.IMonoBehaviour.gameObject
		{
			get { return base.gameObject; }
		}

		Transform Onyx.IMonoBehaviour.transform
		{
			get { return base.transform; }
		}
	}
}
