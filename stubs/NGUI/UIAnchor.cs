// Stand-in for the UI widget kit's UIAnchor: keeps its object at a side of a container.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
}
