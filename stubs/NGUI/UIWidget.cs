// Stand-in for the UI widget kit's UIWidget: the base of the drawn widgets; it keeps its colour, alpha and size, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour, IUIWidget
{
}
