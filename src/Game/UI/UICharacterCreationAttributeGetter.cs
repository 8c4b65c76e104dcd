/*
 * Displays one attribute of the character being created. It shows either the race adjustment alone
 * as a signed bonus, or the total of the base stat, the race adjustment and the culture bonus.
 */
using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game.UI
{
	public class UICharacterCreationAttributeGetter : UICharacterCreationElement
	{
		// Attribute To reference here 
		private TMPro.TextMeshPro m_Label;
		public AttributeType DataSource;
		public bool RaceAdjustment;

		public override void SignalValueChanged(ValueType type)
		{ 
			base.SignalValueChanged(type); 


			// Only Attribute, Race, Culture and All changes update the label.
			if (type != ValueType.Attribute
				&& type != ValueType.Race
				&& type != ValueType.Culture
				&& type != ValueType.All)
			{
				return;
			}

			
			if (m_Label == null)
			{
				m_Label = GetComponent<TMPro.TextMeshPro>();
			}

			var selectedObject = Owner.SelectedObject;
			if (selectedObject != null)
			{
				if (RaceAdjustment)
				{
					// NumberBonus formats the race adjustment alone.
					m_Label.text = TextUtils.NumberBonus(CharacterStatsUtility.GetAttributeAdjustmentFromRace(selectedObject.Race, DataSource));
				}
				else
				{
					// For example, a base of 10, a race adjustment of +1 and a culture bonus of +1
					// show "12". The culture bonus is skipped when no culture is set.
					var newStatValue = selectedObject.BaseStats[(int)DataSource] + CharacterStatsUtility.GetAttributeAdjustmentFromRace(selectedObject.Race, DataSource);
					if (!DataObject.IsNullOrEmpty(selectedObject.Culture))
					{
						newStatValue += selectedObject.Culture.GetAttributeBonus(DataSource);
					}
					m_Label.text = newStatValue.ToString(); 
				}
			}
		}
	}
}
