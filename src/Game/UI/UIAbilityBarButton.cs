using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A button of the ability bar of the selected character: an icon over a background. The kit
	/// delivers hovers to it as OnHover.
	/// </summary>
	public class UIAbilityBarButton : UIParentSelectorListener<CharacterStats>
	{
		public UISprite IconSprite;

		public UIWidget Background;

		private void OnHover(bool over)
		{
			TriggerHover(over);
		}

		public virtual void TriggerHover(bool over)
		{
		}
	}
}
