// Stand-in for the UI widget kit's UIPanel: the container the widgets below it are drawn with; it keeps its alpha.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField]
	private float m_alpha = 1f;

	public float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}
}
