// Stand-in for the UI widget kit's UIInput: a text entry box; it keeps its text and raises its events.
using UnityEngine;

public class UIInput : MonoBehaviour
{
}
