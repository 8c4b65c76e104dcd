/*
 * Shows the selected character's current amount of one class's accrued resource, with a background
 * sprite chosen from that class. The amount is polled every frame, and the text is rewritten only
 * when it differs from the last value written. SetCharacterClass assigns the class and refreshes
 * the display at once. The hover tooltip adds the maximum from the character's accrued-resource
 * trait.
 */
using Game.GameData;
using UnityEngine;
using Onyx;
using TMPro;

namespace Game.UI
{
	public class UICharacterAccruedPowerSourceQuantityLabel : UIParentSelectorListener<CharacterStats>
	{
		public TextMeshPro	Label;
		public UISprite		Background;

		[SerializeField]
		private CharacterClassGameDataReference m_characterClass = new CharacterClassGameDataReference();

		/// <summary>
		/// Starts at -1, so the first update writes the text unless the amount is itself -1.
		/// </summary>
		private OnyxInt m_lastResourceValue = -1;

		protected override void OnyxAwake()
		{
			base.OnyxAwake();
			if (Label == null)
			{
				Label = GetComponent<TextMeshPro>();
			}
		}

		protected override void OnyxUpdate()
		{
			base.OnyxUpdate();

			UpdateQuantityLabel();
		}

		private void OnTooltip(bool over)
		{
			if (over)
			{
				CharacterClassGameData characterClass = m_characterClass.Data;
				// The resource name is followed by a string-table formatted entry given
				// "amount/max", for example "3/5".
				UIActionBarTooltip.GlobalShow(Background,
				                              characterClass.GetAccruedResourceName() + GuiStringTable.Format(1731, GetResourceAmount() + "/" + GetResourceMax()));
			}
			else
			{
				UIBaseTooltip.GlobalHide();
			}
		}

		public void SetCharacterClass(CharacterClassGameData characterClass)
		{
			m_characterClass.Assign(characterClass);
			if (Background != null)
			{
				Background.spriteName = GetAccruedResourceSpriteName(m_characterClass.Data);
			}
			UpdateQuantityLabel();
		}

		private static string GetAccruedResourceSpriteName(CharacterClassGameData resourceClass)
		{
			// Example: a class whose DebugName is "Foo" uses the sprite
			// "actionbar_resourcetab_Foo".
			return "actionbar_resourcetab_" + resourceClass.DebugName;
		}

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			base.NotifySelectionChanged(selection);

			UpdateQuantityLabel();
		}

		private void UpdateQuantityLabel()
		{
			OnyxInt resourceAmount = GetResourceAmount();
			if (m_lastResourceValue != resourceAmount)
			{
				m_lastResourceValue = resourceAmount;
				Label.text = resourceAmount.ToStringLocal();
			}
		}

		private OnyxInt GetResourceAmount()
		{
			// With no selected character the amount is 0. The maximum is also 0 when the character
			// has no accrued-resource trait for this class.
			if (ParentSelector.SelectedObject != null)
			{
				return ParentSelector.SelectedObject.GetAccruedResource(m_characterClass.Data);
			}
			return 0;
		}

		private OnyxInt GetResourceMax()
		{
			if (ParentSelector.SelectedObject != null)
			{
				AccruedResourceTrait accruedTrait = ParentSelector.SelectedObject.GetAccruedResourceTrait(m_characterClass.Data);
				if (accruedTrait != null)
				{
					return accruedTrait.GetResourceMax();
				}
				return 0;
			}
			return 0;
		}
	}
}
