// Stand-in for the UI widget kit's UIDraggablePanel: a panel whose contents can be scrolled by dragging; it scrolls nothing.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
