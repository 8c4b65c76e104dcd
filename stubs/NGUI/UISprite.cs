// Stand-in for the UI widget kit's UISprite: a widget showing one sprite of an atlas; it keeps the sprite's name.
using UnityEngine;

public class UISprite : UIWidget
{
}
