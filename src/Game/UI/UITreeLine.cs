using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The line from a tree node down to one of its children, drawn active or not.
	/// </summary>
	public class UITreeLine : MonoBehaviour
	{
		public GameObject ActiveLine;

		public GameObject DeactiveLine;

		public UITreeNode Child { get; set; }
	}
}
