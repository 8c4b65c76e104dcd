// Stand-in for the UI widget kit's UISprite: a widget showing one sprite of an atlas; it keeps the atlas and sprite name.
using UnityEngine;

public class UISprite : UIWidget
{
	public UIAtlas atlas;

	public string spriteName = string.Empty;
}
