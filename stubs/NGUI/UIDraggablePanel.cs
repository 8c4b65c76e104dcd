// Stand-in for the UI widget kit's UIDraggablePanel: a panel whose contents can be scrolled by dragging.
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
}
