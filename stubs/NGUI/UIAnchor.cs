// Stand-in for the UI widget kit's UIAnchor: keeps its object at a side of a container; it keeps the container, nothing moves.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public IUIWidget LayoutContainer;

	public void Reposition()
	{
	}
}
