using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// One entry of a tree list, with the entries below it.
	/// </summary>
	public class UITreeListItem : MonoBehaviour
	{
		private readonly List<ITreeListContent> m_children = new List<ITreeListContent>();

		public void AddChild(ITreeListContent content)
		{
			m_children.Add(content);
		}
	}
}
