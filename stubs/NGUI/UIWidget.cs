// Stand-in for the UI widget kit's UIWidget: the base of the drawn widgets; it keeps its colour, alpha and size, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour, IUIWidget
{
	[SerializeField]
	private Color m_color = Color.white;

	public int width = 100;

	public int height = 100;

	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	/// <summary>
	/// The alpha of the widget's colour.
	/// </summary>
	public float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	public virtual void MakePixelPerfect()
	{
	}
}
