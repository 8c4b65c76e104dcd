/*
 * While the pointer hovers over this widget, puts the description of its Stat for the owner's
 * selected character into the owner's description window; leaving does nothing.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	[RequireComponent(typeof(UIWidget))]
	public class UICharacterCreationAttributeDescPopulator : UICharacterCreationElement
	{
		public AttributeType Stat;
		
		protected override void OnyxStart()
		{
			base.OnyxStart();
			// Subscribed once in OnyxStart, with no matching removal here.
			UIEventListener.Get(gameObject).onHover += OnHoverCollider;
		}

		void OnHoverCollider(GameObject go, bool isOver)
		{
			if (isOver)
			{
				Owner.DescriptionWindow.Set(new CharacterCreationAttributeDescription(CustomGameDataLookup.GetAttributeGameDataObject(Stat), Owner.SelectedObject));
			}
		}
	}
}
