using UnityEngine;

namespace Game.UI
{
	public class UITreeLine : MonoBehaviour
	{
	}
}
