using UnityEngine;

namespace Game.UI
{
	public class UITreeNode : MonoBehaviour
	{
	}
}
