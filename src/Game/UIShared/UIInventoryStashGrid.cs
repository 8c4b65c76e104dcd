using UnityEngine;

namespace Game.UI
{
	public class UIInventoryStashGrid : MonoBehaviour
	{
	}
}
