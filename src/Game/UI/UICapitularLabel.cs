using TMPro;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A text whose first letter is set apart as a large capital: the capital in its own label, the
	/// rest in TextLabel.
	/// </summary>
	public class UICapitularLabel : MonoBehaviour
	{
		public TextMeshPro CapitalLabel;

		public TextMeshPro TextLabel;

		[SerializeField]
		private string m_text = string.Empty;

		public string text
		{
			get { return m_text; }
			set
			{
				m_text = value ?? string.Empty;
				if (CapitalLabel != null)
				{
					CapitalLabel.text = m_text.Length > 0 ? m_text.Substring(0, 1) : string.Empty;
					if (TextLabel != null)
					{
						TextLabel.text = m_text.Length > 1 ? m_text.Substring(1) : string.Empty;
					}
				}
				else if (TextLabel != null)
				{
					TextLabel.text = m_text;
				}
			}
		}
	}
}
