using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Shows the tooltip of a piece of content (an ability, a pool, ...) while its widget is
	/// hovered; the kit delivers the hover as OnTooltip.
	/// </summary>
	public class UITooltipContentTrigger : MonoBehaviour
	{
		public IAbilityTooltipContent Tooltippable { get; private set; }

		[Tooltip("The character the content describes itself for; none describes it in general.")]
		public GameObject Owner;

		public void SetTooltipContent(IAbilityTooltipContent content)
		{
			Tooltippable = content;
		}

		private void OnTooltip(bool over)
		{
			if (!enabled)
			{
				return;
			}
			if (over && Tooltippable != null)
			{
				string text = Tooltippable.GetName(Game.GameData.Gender.Neuter);
				string content = Tooltippable.GetTooltipContent(Owner, false);
				if (!string.IsNullOrEmpty(content))
				{
					text += "\n" + content;
				}
				UIActionBarTooltip.GlobalShow(GetComponent<UIWidget>(), text);
			}
			else
			{
				UIBaseTooltip.GlobalHide();
			}
		}
	}
}
