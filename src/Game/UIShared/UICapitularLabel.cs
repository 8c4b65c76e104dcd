using UnityEngine;

namespace Game.UI
{
	public class UICapitularLabel : MonoBehaviour
	{
	}
}
