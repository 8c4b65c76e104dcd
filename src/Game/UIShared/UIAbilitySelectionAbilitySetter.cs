using UnityEngine;

namespace Game.UI
{
	public class UIAbilitySelectionAbilitySetter : MonoBehaviour
	{
	}
}
