// Stand-in for the UI widget kit's UITexture: a widget showing a texture; it keeps the texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
