// Stand-in for the UI widget kit's UITable: lays its children out in rows and columns.
using UnityEngine;

public class UITable : MonoBehaviour
{
}
