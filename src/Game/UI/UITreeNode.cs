using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A node of a UITree: its parent node, its row, and the lines down to its children.
	/// </summary>
	public class UITreeNode : MonoBehaviour
	{
		[Tooltip("Makes one line per child of the node.")]
		public UIPopulator Lines;

		public UITreeNode Parent { get; set; }

		public int Row { get; set; }
	}
}
