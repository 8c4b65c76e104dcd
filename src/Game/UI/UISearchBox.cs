/*
 * Debounces text typed into an input field and raises OnSearch once edits pause. Each text change
 * or reset stores the text, sets a dirty flag and restarts a half-second cooldown. The per-frame
 * update counts the cooldown down and fires the event only when it has run out and the flag is
 * still set. Clearing, by the button or by leaving the field empty, goes through the same path.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UISearchBox : OnyxBehavior
	{
		[SerializeField] private TMP_InputField InputField;
		[SerializeField] private UIMultiSpriteImageButton ClearButton;

		public OnyxEvent OnSearch = new OnyxEvent();

		private string m_searchText = string.Empty;

		private bool m_dirty;
		/// <summary>
		/// Counts down in seconds; while it is above zero the pending search is held back, so edits
		/// less than 0.5 seconds apart keep postponing it.
		/// </summary>
		private float m_refreshCooldown = 0.5f;
		private float m_refreshDuration = 0.5f;

		public bool UseFilter { get { return !string.IsNullOrEmpty(SearchText); } }
		public string SearchText { get { return m_searchText; } }

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			if (InputField)
			{
				InputField.onValueChanged.AddListener(OnTextUpdate);
				InputField.onDeselect.AddListener(OnDeselect);
			}

			if (ClearButton)
				ClearButton.onClick += OnClearSearchButtonClicked;
		}

		protected override void OnyxDestroy()
		{
			if (InputField)
			{
				InputField.onValueChanged.RemoveListener(OnTextUpdate);
				InputField.onDeselect.RemoveListener(OnDeselect);
			}

			if (ClearButton)
				ClearButton.onClick -= OnClearSearchButtonClicked;

			base.OnyxDestroy();
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			// Unscaled time keeps the debounce running while the game is paused or slowed.
			if (m_refreshCooldown > 0)
				m_refreshCooldown -= Time.unscaledDeltaTime;
			else if (m_dirty)
			{
				m_dirty = false;
				OnSearch.Trigger();
			}
		}

		private void MarkAsDirty()
		{
			m_dirty = true;
			m_refreshCooldown = m_refreshDuration;
		}

		private void OnTextUpdate(string str)
		{
			m_searchText = str;
			MarkAsDirty();
		}

		private void OnDeselect(string str)
		{
			if (string.IsNullOrEmpty(str))
				ResetFields();
		}

		private void OnClearSearchButtonClicked(GameObject go)
		{
			ResetFields();
		}

		private void ResetFields()
		{
			InputField.text = string.Empty;
			m_searchText = string.Empty;
			MarkAsDirty();
		}
	}
}
