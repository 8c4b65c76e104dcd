// Stand-in for the UI widget kit's UIEventListener: hands the clicks, hovers, tooltips and drags its object receives to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	public delegate void BoolDelegate(GameObject go, bool state);

	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	public VoidDelegate onClick;

	public BoolDelegate onHover;

	public BoolDelegate onTooltip;

	public VectorDelegate onDrag;

	private void OnClick()
	{
		if (onClick != null)
		{
			onClick(gameObject);
		}
	}

	private void OnHover(bool isOver)
	{
		if (onHover != null)
		{
			onHover(gameObject, isOver);
		}
	}

	private void OnTooltip(bool show)
	{
		if (onTooltip != null)
		{
			onTooltip(gameObject, show);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		if (onDrag != null)
		{
			onDrag(gameObject, delta);
		}
	}

	/// <summary>
	/// The object's listener, added the first time it is asked for.
	/// </summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListener>();
		}
		return listener;
	}

	public static UIEventListener Get(Component component)
	{
		return Get(component.gameObject);
	}
}
