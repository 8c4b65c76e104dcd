using UnityEngine;

namespace Game.UI
{
	public class UIIsButton : MonoBehaviour
	{
	}
}
