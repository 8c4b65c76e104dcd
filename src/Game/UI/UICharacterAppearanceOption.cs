using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One model offered for a slot of the character's appearance; a disabled option cannot be
	/// picked.
	/// </summary>
	public class UICharacterAppearanceOption : MonoBehaviour
	{
		public UICharacterCreationAppearanceSetter.AppearanceType Type;

		public string AppearancePath = string.Empty;

		public bool Disabled;
	}
}
