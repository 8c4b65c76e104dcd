/*
 * A toggle that picks one race during character creation and keeps its related panels in step.
 * Setting Race refreshes the label and icon. Set writes the race, and the last subrace picked for
 * it, onto the owner and shows the race in the description window. When this toggle holds the
 * selected race, UpdateButtonVisuals moves the subrace panel to sit right after it among its
 * siblings. A Race or All signal shows the body type panel only for Godlike characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationRaceSetter : UICharacterCreationToggleSetter
    {
        public RaceGameData Race
        {
            get
            {
                return m_selectedRace;
            }
            set
            {
                m_selectedRace = value;
                m_label.text = m_selectedRace.GetDisplayName();
                m_selectedRace.GetSpriteIcon().CopyDataToSprite(m_icon);
            }
        }

        [SerializeField]
        private UnityEngine.GameObject m_subracePanel;

        [SerializeField]
        private TMPro.TextMeshPro m_label;

        [SerializeField]
        private UISprite m_icon;

        [SerializeField]
        private GameObject m_bodyTypePanel;

        private RaceGameData m_selectedRace = RaceGameData.Empty;

        /// <summary>
        /// One scratch list is shared by all instances and reused on each reorder; its contents
        /// only matter inside InsertSiblingAfter.
        /// </summary>
        private static List<GameObject> s_siblings = new List<GameObject>();

        /// <summary>
        /// Reorders by listing the parent's children, moving newSibling to just after staticSibling
        /// in that list, then calling SetAsLastSibling on each entry in list order, which rebuilds
        /// the order from first to last. Example: children A, P, B with P inserted after B gives A,
        /// B, P. If staticSibling is not a child of this object's parent, IndexOf returns -1 and
        /// newSibling goes first.
        /// </summary>
        private void InsertSiblingAfter(GameObject staticSibling, GameObject newSibling)
        {
            if (staticSibling.Equals(newSibling))
            {
                throw new System.ArgumentException("Cannot insert a gameobject in the hierarchy after itself.");
            }

            s_siblings.Clear();
            for (int i = 0; i < transform.parent.childCount; i++)
            {
                s_siblings.Add(transform.parent.GetChild(i).gameObject);
            }

            // newSibling is removed first so that staticSibling's index is read without it,
            // whatever order the two started in.
            s_siblings.Remove(newSibling);

            s_siblings.Insert(s_siblings.IndexOf(staticSibling) + 1, newSibling);

            for (int i = 0; i < s_siblings.Count; i++)
            {
                s_siblings[i].transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Selected means the character's current race type matches this toggle's race.
        /// </summary>
        protected override bool GetIsSelected()
        {
            return m_character.Race == Race.Type;
        }
        
        public override void Set()
        {
            UICharacterCreationEnumSetter.SetRace(Owner, Race);
            // Restores the subrace the manager remembers for this race instead of keeping the
            // previous race's subrace.
            UICharacterCreationEnumSetter.SetSubRace(Owner, UICharacterCreationManager.Instance.GetLastPickedSubraceForRace(Race));
            Owner.DescriptionWindow.Set(Race);
        }
        
        protected override void UpdateButtonVisuals()
        {
            base.UpdateButtonVisuals();

            // Move the subrace panel so it's display right below each race (an active panel for race will display the subraces of the active race).
            if (m_subracePanel != null && GetIsSelected())
            {
                // move the subrace object to the location after this race object
                InsertSiblingAfter(gameObject, m_subracePanel);
            }
        }

        public override void SignalValueChanged(UICharacterCreationElement.ValueType type)
        {
            if (type == UICharacterCreationElement.ValueType.Race || type == UICharacterCreationElement.ValueType.All)
            {
                base.SignalValueChanged(type);

                if ( m_bodyTypePanel != null )
                {
                    // Body type choices are offered only while the character's race is Godlike.
                    m_bodyTypePanel.SetActive(m_character.Race == Game.GameData.Race.Godlike);
                }
            }
        }
    }
}
