// Stand-in for the UI widget kit's UIAtlas: a sheet of sprites; it holds nothing to draw.
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
}
