using Onyx;

namespace Game.UI
{
	public class UIMultiSpriteImageButton : OnyxBehavior
	{
	}
}
