// Stand-in for the UI widget kit's UITable: lays its children out in rows and columns; only their order is kept.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public int columns;

	public void Reposition()
	{
	}
}
