using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// Picks or drops its ability in the ability tree window when clicked.
	/// </summary>
	public class UIAbilitySelectionAbilitySetter : MonoBehaviour
	{
		public UnlockableAbility SelectedObject { get; set; }

		private void OnClick()
		{
			if (SelectedObject != null && UIAbilitySelectionManager.Instance)
			{
				UIAbilitySelectionManager.Instance.ToggleAbility(SelectedObject);
			}
		}
	}
}
