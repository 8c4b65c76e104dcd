using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationAbilitySelectionCounter : MonoBehaviour
	{
	}
}
