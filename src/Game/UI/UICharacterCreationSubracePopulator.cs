/*
 * Fills a list with one subrace toggle for each subrace of the race currently chosen in the
 * character creation manager, and rebuilds it every time the object is enabled.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationSubracePopulator : UIPopulator
    {
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            Repopulate();
        }

        private UICharacterCreationSubraceSetter ActivateClone(SubraceGameData subrace)
        {
            UICharacterCreationSubraceSetter clone = ActivateClone<UICharacterCreationSubraceSetter>();
            clone.Subrace = subrace;
            return clone;
        }

        private void Repopulate()
        {
            // The template must carry a subrace setter; otherwise nothing is cloned and an error
            // is logged.
            if (RootPopulatedObject.GetComponent<UICharacterCreationSubraceSetter>())
            {
                List<SubraceGameData> subraces = UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject.Race.CharacterCreationSubraces;
                // Old clones are cleared first, so re-enabling does not append duplicates.
                ClearClones();
                for (int i = 0; i < subraces.Count; ++i)
                {
                    UICharacterCreationSubraceSetter clone = ActivateClone(subraces[i]);
                    clone.gameObject.name = "Subrace_" + clone.Subrace.Type;
                    // Signals each clone so its toggle state reflects the character's current
                    // subrace right away.
                    clone.SignalValueChanged(UICharacterCreationElement.ValueType.Subrace);
                }

                // The template itself is hidden so that only the clones show.
                RootPopulatedObject.SetActive(false);
            }
            else
            {
                UnityEngine.Debug.LogError("Error: RootPopulatedObject on " + name + " is missing its UICharacterCreationRaceSubraceSetter component.");
            }
        }
    }
}
