/*
 * Hides a set of objects while the UITree on this object or below it has no active children. A
 * reposition with no children hides them, and a reposition with children shows them. Removing all
 * clones shows them again until the next reposition. If no tree is found, nothing is subscribed
 * and the objects stay as they are.
 */
using System;
using UnityEngine;
using Onyx;


namespace Game.UI
{
	public class UICharacterAbilityTreeShowHide : OnyxBehavior 
	{
		[Tooltip("Will hide these objects if the child tree is empty.")]
		public GameObject[] ShowHideObjects = new GameObject[2];

		protected override void OnyxAwake()
		{
			base.OnyxAwake();

			UITree treeNode = gameObject.GetComponentInChildren<UITree>();
			if (treeNode)
			{
				treeNode.OnReposition.Subscribe(HandleShowHide);
				treeNode.OnRemoveAll.Subscribe(HandleShow);
			}
		}
		
		private void HandleShow(UITree tree, GameObject treeObject)
		{
			for (int i = 0; i < ShowHideObjects.Length; ++i)
			{
				ShowHideObjects[i].SetActive(true);	
			}
		}
		
		public void HandleShowHide(UITree tree, GameObject treeObject)
		{
			if (tree.ActiveChildCount == 0) 
			{
				for (int i = 0; i < ShowHideObjects.Length; ++i)
				{
					ShowHideObjects[i].SetActive(false);	
				}
			} 
			else 
			{
				for (int i = 0; i < ShowHideObjects.Length; ++i)
				{
					ShowHideObjects[i].SetActive(true);	
				}
			}
		}

	}
}
