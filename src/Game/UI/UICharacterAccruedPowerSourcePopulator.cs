/*
 * Lists one clone for each accrued-resource trait of the selected character and passes that
 * trait's class to the clone's quantity label. It rebuilds on selection change and keeps a
 * subscription to the selected character's ability list, so that gaining or losing abilities can
 * rebuild the list. The previous character is unsubscribed on each selection change and on
 * destroy.
 */
using System.ComponentModel;
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterAccruedPowerSourcePopulator : UIParentSelectorListenerPopulator<CharacterStats>
	{
		private CharacterStats m_subscribedCharacter;

		protected override void OnyxDestroy()
		{
			if (m_subscribedCharacter)
			{
				m_subscribedCharacter.AbilityList.OnListChanged -= OnAbilitiesChanged;
			}

			base.OnyxDestroy();
		}

		public void Reload()
		{
			Populate();
			
			if (ParentSelector.SelectedObject)
			{
				foreach (AccruedResourceTrait ability in ParentSelector.SelectedObject.AbilityList.FindAbilitiesByType<AccruedResourceTrait>())
				{
					GameObject go = ActivateClone();
					UICharacterAccruedPowerSourceQuantityLabel label = go.GetComponentInChildren<UICharacterAccruedPowerSourceQuantityLabel>();
					if (label != null)
					{
						label.SetCharacterClass(ability.AbilityClass);
					}
				}
			}
		}

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			Reload();

			if (m_subscribedCharacter)
			{
				m_subscribedCharacter.AbilityList.OnListChanged -= OnAbilitiesChanged;
			}

			if (selection)
			{
				selection.AbilityList.OnListChanged += OnAbilitiesChanged;
			}
			m_subscribedCharacter = selection;

			base.NotifySelectionChanged(selection);
		}

		/// <summary>
		/// An addition rebuilds only when the ability at NewIndex in the sender list is an
		/// accrued-resource trait. Any deletion rebuilds, and other change kinds are ignored.
		/// </summary>
		private void OnAbilitiesChanged(object sender, ListChangedEventArgs e)
		{
			switch (e.ListChangedType)
			{
			case ListChangedType.ItemAdded:
				AbilityList abilityList = (AbilityList)sender;
				if (abilityList[e.NewIndex] as AccruedResourceTrait != null)
				{
					Reload();
				}
				break;

			case ListChangedType.ItemDeleted:
				Reload();
				break;
			}
		}
	}
}
