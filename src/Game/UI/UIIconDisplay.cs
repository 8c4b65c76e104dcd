using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// An icon of something with a tooltip, such as an ability: it shows the icon and hands the
	/// content to its tooltip trigger.
	/// </summary>
	public class UIIconDisplay : MonoBehaviour
	{
		public UISprite Icon;

		public IAbilityTooltipContent Tooltippable { get; private set; }

		public void Load(IAbilityTooltipContent content)
		{
			Tooltippable = content;
			UISprite icon = Icon != null ? Icon : GetComponent<UISprite>();
			if (icon != null)
			{
				if (content != null)
				{
					content.GetSpriteIcon().CopyDataToSprite(icon);
				}
				else
				{
					icon.spriteName = string.Empty;
				}
			}
			UITooltipContentTrigger trigger = GetComponent<UITooltipContentTrigger>();
			if (trigger != null)
			{
				trigger.SetTooltipContent(content);
			}
		}
	}
}
