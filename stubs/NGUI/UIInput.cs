// Stand-in for the UI widget kit's UIInput: a text entry box; it keeps its text and raises its events.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public delegate void OnSubmit(string inputString);

	public delegate void OnTextChangedDelegate(UIInput sender, string inputString);

	public string defaultText = string.Empty;

	public OnSubmit onSubmit;

	public event OnTextChangedDelegate OnTextChanged;

	[SerializeField]
	private string m_text = string.Empty;

	public string text
	{
		get { return m_text; }
		set
		{
			string newText = value ?? string.Empty;
			if (newText != m_text)
			{
				m_text = newText;
				if (OnTextChanged != null)
				{
					OnTextChanged(this, m_text);
				}
			}
		}
	}
}
