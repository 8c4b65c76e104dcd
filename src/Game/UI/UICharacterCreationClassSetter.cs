/*
 * A toggle tied to one slot, m_classIndex, of the character's ClassSelections. Assigning
 * SelectedObject renames the GameObject and fires OnSelectedObjectChanged. Set writes the class
 * into the slot, raises its level, picks a subclass, signals Subclass and then Class, fires
 * OnClassSet and updates the description window. For later slots of a multiclass character, the
 * label also shows the hybrid title formed from slot 0's class and this one.
 */
using System.Collections.ObjectModel;
using Onyx;
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationClassSetter : UICharacterCreationToggleSetter, ISelectAnObjectMutable<CharacterClassGameData>
    {
        [SerializeField] DatabaseStringLabel m_label;
        /// <summary>
        /// Slot in ClassSelections. Slot 0 holds the first class, and only slot 1 checks subclass
        /// compatibility against slot 0's choice.
        /// </summary>
        [SerializeField] private int m_classIndex;

        private CharacterClassGameData m_class;
        public CharacterClassGameData SelectedObject
        {
            get
            {
                return m_class;
            }
            set
            {
                // The rename happens only on an actual change, so assigning the same class again
                // adds no suffix, although each new class appends another one. The label is
                // refreshed in either case.
                if (m_class != value)
                {
                    m_class = value;
                    name = name + "_" + m_class.GetDisplayName();
                    OnSelectedObjectChanged.Trigger();
                }

                RefreshLabelFormatting();
            }
        }

        private readonly OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();
        public OnyxEvent OnSelectedObjectChanged
        {
            get { return m_onSelectedObjectChanged; }
        }

        private readonly OnyxEvent<UICharacterCreationClassSetter> m_onClassSet =
            new OnyxEvent<UICharacterCreationClassSetter>();
        public OnyxEvent<UICharacterCreationClassSetter> OnClassSet
        {
            get { return m_onClassSet; }
        }

        private UIMultiSpriteImageButton m_button;


		protected override bool GetIsSelected()
		{
            // An index beyond ClassSelections counts as not selected instead of throwing.
            return SelectedObject != null && m_classIndex < m_character.ClassSelections.Length && m_character.ClassSelections[m_classIndex] == SelectedObject;
		}

        public override void SetIfUndefined()
        {
            // Chooses this class only when its slot is still empty.
            if (m_classIndex < m_character.ClassSelections.Length && DataObject.IsNullOrEmpty(m_character.ClassSelections[m_classIndex]))
            {
                Set();
            }
        }

		public override void Set()
		{
			// SelectClass already signals Subclass, so listeners receive Subclass before Class.
			SelectClass(SelectedObject);
			Owner.SignalValueChanged(ValueType.Class);
			OnClassSet.Trigger(this);
			Owner.DescriptionWindow.Set(SelectedObject);
		}

		public void SetButtonToggleState(bool active)
		{
			if (m_button == null)
			{
				m_button = GetComponent<UIMultiSpriteImageButton>();
			}
			if (m_button)
			{
                m_button.IsToggle = active;
			    m_button.SetToggleState(active);
			    RefreshLabelFormatting();
			}
		}

    	private void RefreshLabelFormatting()
    	{
			if (m_label == null || SelectedObject == null)
			{
				return;
			}
			
    		// Hybrid text applies only to slots after the first on a multiclass character, and it
    		// needs slot 0 filled; otherwise the label's format string is cleared.
    		if (m_character.IsMulticlassCharacter && m_classIndex > 0)
    		{
				// Display additional information about the hybrid class.

				if (m_character.ClassSelections[0] == null)
				{
					m_label.FormatString = string.Empty;
					m_label.RefreshText();
					return;
				}

    			string hybridNameText = CharacterProgressionGameData.Instance.GetHybridClassTitleID(m_character.ClassSelections[0], SelectedObject);
    			// String 3185 is formatted with this class's name and the hybrid title.
    			m_label.FormatString = string.Format(GuiStringTable.GetText(3185), m_class.GetDisplayName(), GuiStringTable.GetText(hybridNameText));
    			m_label.RefreshText();
    		}
    		else
    		{
    			m_label.FormatString = string.Empty;
    			m_label.RefreshText();
    		}
    	}

		/// <summary>
		/// Returns the first subclass, in lookup order, whose ForClass equals SelectedObject. For
		/// slot 1 it skips subclasses that are incompatible with slot 0's subclass. If none fits,
		/// it logs an error and returns NoneSubclass.
		/// </summary>
		private CharacterSubClassGameData GetFirstSubclass(CharacterClassGameData classGameData)
		{
			ReadOnlyCollection<CharacterSubClassGameData> subclasses = CustomGameDataLookup.GetAllSubclasses();
			for (int i = 0; i < subclasses.Count; ++i)
			{
				if (subclasses[i].ForClass.Equals(SelectedObject))
				{
					if (m_classIndex == 1)
					{
						CharacterSubClassGameData priorSubclassChoice = m_character.GetSubClass(m_character.ClassSelections[0]);
						if (!CharacterSubClassGameData.SubclassesAreCompatible(priorSubclassChoice, subclasses[i]))
						{
							continue;
						}
					}
					
					return subclasses[i];
				}
			}

            Debug.LogError(string.Format("Error: No subclasses found for class [{0}]", SelectedObject.GetDisplayName()));
			return GlobalReferencesGameData.Instance.NoneSubclass;
		}

        private void SelectClass(CharacterClassGameData classData)
        {
			// Clears whatever class the slot held before it is overwritten.
			m_character.DeselectClass(m_classIndex);

            m_character.ClassSelections[m_classIndex] = classData;
            m_character.LastClassSelection = classData;

            // Runs before the AllClassLevelData lookups below, which are indexed by this class.
            m_character.IncrementClassLevel(classData);

			// Classes that do not require a subclass get NoneSubclass.
			if (!classData.RequireSubclass)
			{
				m_character.AllClassLevelData[classData].CharacterSubClass = GlobalReferencesGameData.Instance.NoneSubclass;
			}
			else
			{
				m_character.AllClassLevelData[classData].CharacterSubClass = GetFirstSubclass(classData);
			}

			Owner.SignalValueChanged(ValueType.Subclass);
        }
    }
}
