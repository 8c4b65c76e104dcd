// Stand-in for the UI widget kit's UIPanel: the container the widgets below it are drawn with; it keeps its alpha.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}
