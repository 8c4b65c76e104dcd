/*
 * Rebuilds the populator's clones from the level-1 ability unlocks of one class whenever the
 * class, the subclass or everything changes. For each level-1 unlock in that class's progression
 * table, it adds an auto-grant entry when m_includeAutoGrants is on, then an unlock entry.
 */
using Onyx;
using UnityEngine;

namespace Game.UI
{
	[RequireComponent( typeof( UIPopulator ) )]
	public class UICharacterCreationFirstLevelAbilityCategoryPopulator : UICharacterCreationElement
	{
		[SerializeField]
		private bool m_includeAutoGrants = true;
		private UIPopulator m_populator;

		public override void SignalValueChanged( UICharacterCreationElement.ValueType type )
		{
			base.SignalValueChanged( type );

			if( type != UICharacterCreationElement.ValueType.All
				&& type != UICharacterCreationElement.ValueType.Class
				&& type != UICharacterCreationElement.ValueType.Subclass )
			{
				return;
			}

			if( m_populator == null )
			{
				m_populator = GetComponent<UIPopulator>();
			}

			// Cleared before the class is chosen, so a missing class or table leaves no entries
			// rather than stale ones.
			m_populator.ClearClones();

			GameData.CharacterClassGameData selectedClass;

			if( m_character.IsMulticlassCharacter )
			{
				// The class 1 stage shows the first class and the class 2 stage the second, when
				// that slot exists and is filled; any other case falls back to LastClassSelection.
				if( m_characterCreationStage == UICharacterCreationController.ControllerType.Cre_AbilitiesClass1
					&& !DataObject.IsNullOrEmpty( m_character.ClassSelections[0] ) )
				{
					selectedClass = m_character.ClassSelections[0];
				}
				else if( m_characterCreationStage == UICharacterCreationController.ControllerType.Cre_AbilitiesClass2
					&& m_character.ClassSelections.Length > 1
					&& !DataObject.IsNullOrEmpty( m_character.ClassSelections[1] ) )
				{
					selectedClass = m_character.ClassSelections[1];
				}
				else
				{
					selectedClass = m_character.LastClassSelection;
				}
			}
			else
			{
				selectedClass = m_character.LastClassSelection;
			}

			if( selectedClass != null )
			{
				GameData.ClassProgressionTableGameData table = GameData.ProgressionTableManagerGameData.Instance.GetClassProgressionTable( selectedClass );

				if( !DataObject.IsNullOrEmpty( table ) )
				{
					for( int i = 0; i < table.AbilityPointUnlocks.Length; i++ )
					{
						GameData.ProgressionPointUnlock currentUnlocks = table.AbilityPointUnlocks[i];

						// For example, a table with two level-1 unlocks and auto grants on yields
						// four clones; other levels add none.
						if( currentUnlocks.Level == 1 )
						{
							if ( m_includeAutoGrants )
							{
								UICharacterCreationUnlockCategoryPopulator entryAutoGrant = m_populator.ActivateClone<UICharacterCreationUnlockCategoryPopulator>();
								entryAutoGrant.Load( table, currentUnlocks.Categories, GameData.ProgressionUnlockStyle.AutoGrant, 1 );
							}

							UICharacterCreationUnlockCategoryPopulator entry = m_populator.ActivateClone<UICharacterCreationUnlockCategoryPopulator>();
							entry.Load( table, currentUnlocks.Categories, GameData.ProgressionUnlockStyle.Unlock, 1 );
							
						}
					}
				}
			}
		}
	}
}
