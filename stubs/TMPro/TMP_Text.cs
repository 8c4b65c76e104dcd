// Stand-in for the text mesh library's TMP_Text: the base of the text components; it keeps its text, colour and style, nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		[SerializeField]
		private string m_text = string.Empty;

		[SerializeField]
		private Color m_color = Color.white;

		[SerializeField]
		private FontStyles m_fontStyle = FontStyles.Normal;

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? string.Empty; }
		}

		public Color color
		{
			get { return m_color; }
			set { m_color = value; }
		}

		/// <summary>
		/// The alpha of the text's colour.
		/// </summary>
		public float alpha
		{
			get { return m_color.a; }
			set { m_color.a = value; }
		}

		public FontStyles fontStyle
		{
			get { return m_fontStyle; }
			set { m_fontStyle = value; }
		}

		/// <summary>
		/// Lays the text out again; there is no layout here.
		/// </summary>
		public void Reposition()
		{
		}
	}
}
