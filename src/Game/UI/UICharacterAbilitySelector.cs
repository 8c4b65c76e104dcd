using System.Collections.Generic;
using Onyx;
using UnityEngine;
using Game.GameData;
using OEIFormats.FlowCharts;

namespace Game.UI
{
	/// <summary>
	/// Lists the selected character's usable abilities as icon clones, optionally narrowed by a
	/// script filter expression.
	/// </summary>
	public class UICharacterAbilitySelector : UIParentSelectorListenerPopulator<CharacterStats>
	{
		public delegate void AbilitySelectionCallback(object sender, GenericAbilityGameData abilityData);

		public event AbilitySelectionCallback OnAbilitySelected;

		ConditionalExpression m_filterExpression;

		protected override void NotifySelectionChanged(CharacterStats selection)
		{
			Reload();
		}
		
		// spell filter button
		public void SetAbilityFilter(ConditionalExpression filter)
		{
			m_filterExpression = filter;
			Reload();
		}
		
		protected override void InitClone(GameObject clone)
		{
			UIEventListener.Get(clone).onClick += OnChildClick;
		}

		/// <summary>
		/// Tooltippable is cast with "as", so subscribers receive null when the clicked icon holds
		/// something other than an ability.
		/// </summary>
		private void OnChildClick(GameObject go)
		{
			UIIconDisplay iconDisplay = ComponentUtils.GetComponent<UIIconDisplay>(go);
			if (OnAbilitySelected != null)
			{
				OnAbilitySelected(this, iconDisplay.Tooltippable as GenericAbilityGameData);
			}
		}
		
		public void Reload()
		{
			// Runs before the null check, so it also runs when no character is selected.
			Populate();
			if (ParentSelector.SelectedObject == null ||
				ParentSelector.SelectedObject.AbilityList == null)
			{
				return;
			}

			// Mark character instance as script referenced so the new abilities we give are present in the scripts
			InstanceID.AddSpecialObjectID(ParentSelector.SelectedObject.gameObject, SpecialCharacterInstanceID.OwnerGuid);
			
			// Get ability list, Iterate over it, it should be sorted in order for the populator to know.
			// each ability gets an octagon.
			// if filter is not null, activate if passes filter
			List<GenericAbility> abilityList = ParentSelector.SelectedObject.AbilityList.Abilities;
			// Advances only for abilities that are shown, so active clones stay contiguous with no
			// gaps for skipped or filtered abilities.
			int cloneIndex = 0;
			for (int i = 0; i < abilityList.Count; i++)
			{
				GenericAbility ability = abilityList[i];
				if (!ParentSelector.SelectedObject.CanUseAbilityForScript(ability))
				{
					continue;
				}

				// Mark ability so we can look it up in the scripts
				SpecialGameDataID.Add(ability.GenericAbilityData, SpecialGameDataID.SpecialGameDataType.InteractionSelected);

				if (m_filterExpression == null ||
				    ScriptManager.EvaluateExpression(m_filterExpression))
				{
					GameObject go = ActivateClone(cloneIndex++);
					UIIconDisplay iconDisplay = go.GetComponent<UIIconDisplay>();
					iconDisplay.Load(ability.GenericAbilityData);
				}
			}
		}
	}
}
