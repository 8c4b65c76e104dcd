using UnityEngine;

namespace Game.UI
{
	public class DatabaseStringLabel : MonoBehaviour
	{
	}
}
