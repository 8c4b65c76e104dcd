using UnityEngine;

namespace Game.UI
{
	public class UIActionBarTooltipTrigger : MonoBehaviour
	{
	}
}
