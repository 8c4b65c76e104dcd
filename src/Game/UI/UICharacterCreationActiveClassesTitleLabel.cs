/*
 * Sets the title label to a fixed text followed by the selected character's class count over the
 * maximum, each time the selection changes. With no selection the count is 0.
 */
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
	
	[RequireComponent( typeof(TMPro.TextMeshPro) ) ]
	public class UICharacterCreationActiveClassesTitleLabel : UIParentSelectorListener<CharacterCreationCharacter>
	{
		private TMPro.TextMeshPro m_label;
		
		protected override void NotifySelectionChanged( CharacterCreationCharacter selection )
		{
			base.NotifySelectionChanged( selection );

			// The label is fetched on the first notification and cached.
			if( m_label == null )
			{
				m_label = GetComponent<TMPro.TextMeshPro>();
			}

			int currentClasses       = selection != null
				? selection.GetClassCount()
				: 0;

			// For example, 2 classes and a maximum of 3 give "2/3", which is passed to the format
			// string.
			var classesCountAsString = currentClasses + "/" + CharacterProgressionGameData.Instance.MaxClasses.ToStringLocal();

			m_label.text = GuiStringTable.GetText(2906) + GuiStringTable.Format(1731, classesCountAsString);
		}
	}
}
