// Stand-in for the UI widget kit's UIStretch: sizes its widget after a container; it keeps the container, nothing is resized.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
	public IUIWidget LayoutContainer;
}
