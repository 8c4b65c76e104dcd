// Stand-in for the UI widget kit's UIStretch: sizes its widget after a container.
using UnityEngine;

public class UIStretch : MonoBehaviour
{
}
