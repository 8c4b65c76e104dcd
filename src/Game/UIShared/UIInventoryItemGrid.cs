using UnityEngine;

namespace Game.UI
{
	public class UIInventoryItemGrid : MonoBehaviour
	{
	}
}
