using UnityEngine;

namespace Game.UI
{
	public class UIFetchColor : MonoBehaviour
	{
	}
}
