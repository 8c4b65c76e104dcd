using UnityEngine;

namespace Game.UI
{
	public class UIAnchorToWorld : MonoBehaviour
	{
	}
}
