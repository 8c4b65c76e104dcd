using UnityEngine;

namespace Game.UI
{
	public class UIResourceSlider : MonoBehaviour
	{
	}
}
