// Stand-in for the text mesh library's TMP_InputField: a text entry field; it keeps its text and raises its events
// (onValueChanged on each change, onSubmit when the text is entered, onDeselect when the field loses focus).
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
	public class TMP_InputField : MonoBehaviour
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		public class SelectionEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		private string m_text = string.Empty;

		public TMP_Text textComponent;

		private readonly SubmitEvent m_onSubmit = new SubmitEvent();
		private readonly OnChangeEvent m_onValueChanged = new OnChangeEvent();
		private readonly SelectionEvent m_onDeselect = new SelectionEvent();

		public SubmitEvent onSubmit
		{
			get { return m_onSubmit; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_onValueChanged; }
		}

		public SelectionEvent onDeselect
		{
			get { return m_onDeselect; }
		}

		public bool isFocused { get; private set; }

		public int caretPosition { get; set; }

		/// <summary>
		/// Setting a different text raises onValueChanged.
		/// </summary>
		public string text
		{
			get { return m_text; }
			set
			{
				string newText = value ?? string.Empty;
				if (newText != m_text)
				{
					m_text = newText;
					ForceLabelUpdate();
					m_onValueChanged.Invoke(m_text);
				}
			}
		}

		public void ActivateInputField()
		{
			isFocused = true;
		}

		public void ForceLabelUpdate()
		{
			if (textComponent != null)
			{
				textComponent.text = m_text;
			}
		}

		public void MoveTextEnd(bool shift)
		{
			caretPosition = m_text.Length;
		}
	}
}
