// Stand-in for the UI widget kit's UIAtlas: a sheet of sprites; it holds their names and nothing to draw.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	public bool Contains(string spriteName)
	{
		return !string.IsNullOrEmpty(spriteName) && spriteNames.Contains(System.IO.Path.GetFileNameWithoutExtension(spriteName));
	}
}
