using UnityEngine;

namespace Game.UI
{
	public class UIImageButtonRevised : MonoBehaviour
	{
	}
}
