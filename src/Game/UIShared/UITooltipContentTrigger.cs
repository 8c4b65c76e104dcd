using UnityEngine;

namespace Game.UI
{
	public class UITooltipContentTrigger : MonoBehaviour
	{
	}
}
