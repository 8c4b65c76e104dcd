using UnityEngine;

namespace Game.UI
{
	public class UICharacterAppearanceOption : MonoBehaviour
	{
	}
}
