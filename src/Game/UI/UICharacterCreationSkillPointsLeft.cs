/*
 * Shows how many skill points remain, 0 or 1, whenever a Skill or All change is signalled; other
 * signal types are ignored.
 */
using UnityEngine;
using System;
using Game.GameData;
namespace Game.UI {
    [RequireComponent(typeof(TMPro.TextMeshPro))]
    public class UICharacterCreationSkillPointsLeft : UICharacterCreationElement {
        public bool ShowPassive = false;
        public bool ShowActive = true;
        
        private TMPro.TextMeshPro m_label;

        public override void SignalValueChanged(UICharacterCreationElement.ValueType type) {
            switch(type) {
                case UICharacterCreationElement.ValueType.Skill:
                case UICharacterCreationElement.ValueType.All: {
                    if (m_label == null) {
                        m_label = GetComponent<TMPro.TextMeshPro>();
                    }
                
                    // ShowActive and ShowPassive choose which slots count. With both on, a pick in
                    // either slot uses the single point; with both off, the label always reads 1.
                    bool selectionMade = (!Owner.SelectedObject.ActiveSkillSelection.IsEmpty() && ShowActive) ||
                        (!Owner.SelectedObject.PassiveSkillSelection.IsEmpty() && ShowPassive);

                    // There is a single point, so any counted selection leaves 0.
                    m_label.text = selectionMade ? "0" : "1";
                    break;
                }
            }
        }
    }
}
