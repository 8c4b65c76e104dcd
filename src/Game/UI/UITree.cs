using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// A tree of nodes cloned from a template, each on a row, with a line from each parent to each
	/// of its children. Reposition lays the nodes out: a row per level, nodes side by side.
	/// </summary>
	public class UITree : UIPopulator
	{
		public float RowHeight = 80f;

		public float NodeWidth = 80f;

		private readonly OnyxEvent<UITree, GameObject> m_onReposition = new OnyxEvent<UITree, GameObject>();
		private readonly OnyxEvent<UITree, GameObject> m_onRemoveAll = new OnyxEvent<UITree, GameObject>();

		public OnyxEvent<UITree, GameObject> OnReposition
		{
			get { return m_onReposition; }
		}

		public OnyxEvent<UITree, GameObject> OnRemoveAll
		{
			get { return m_onRemoveAll; }
		}

		/// <summary>
		/// Adds a node on the row below parent, or a root node when parent is null.
		/// </summary>
		public UITreeNode AddNode(UITreeNode parent, int row)
		{
			UITreeNode node = ActivateClone<UITreeNode>();
			node.Parent = parent;
			node.Row = row;
			if (parent != null && parent.Lines != null)
			{
				UITreeLine line = parent.Lines.ActivateClone<UITreeLine>();
				line.Child = node;
			}
			return node;
		}

		/// <summary>
		/// Hides every node and its lines; AddNode uses them again.
		/// </summary>
		public void RemoveAllClones()
		{
			foreach (GameObject clone in m_clones)
			{
				UITreeNode node = clone ? clone.GetComponent<UITreeNode>() : null;
				if (node != null)
				{
					node.Parent = null;
					if (node.Lines != null)
					{
						node.Lines.Populate(0);
					}
				}
			}
			Populate(0);
			m_onRemoveAll.Trigger(this, gameObject);
		}

		public void Reposition()
		{
			var nodesInRow = new System.Collections.Generic.Dictionary<int, int>();
			foreach (GameObject child in ActiveChildren)
			{
				UITreeNode node = child.GetComponent<UITreeNode>();
				if (node == null)
				{
					continue;
				}
				int column;
				nodesInRow.TryGetValue(node.Row, out column);
				nodesInRow[node.Row] = column + 1;
				child.transform.localPosition = new Vector3(column * NodeWidth, -node.Row * RowHeight, 0f);
			}
			m_onReposition.Trigger(this, gameObject);
		}
	}
}
