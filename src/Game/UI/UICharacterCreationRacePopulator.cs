/*
 * Fills a list with one race toggle for each race that character creation allows, each time the
 * object is enabled. The root populated object is the template. Repopulate clears the old clones,
 * then activates one clone per race and assigns the race to it, which sets its label and icon. It
 * names the clone and signals a Race change so its visuals update. Finally it hides the template.
 */
using System;
using UnityEngine;
using Game.GameData;
using System.Collections.Generic;

namespace Game.UI
{
    public class UICharacterCreationRacePopulator : UIPopulator
    {
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            Repopulate();
        }

        private UICharacterCreationRaceSetter ActivateClone(RaceGameData raceData)
        {
            UICharacterCreationRaceSetter raceSetter = ActivateClone<UICharacterCreationRaceSetter>();
            raceSetter.Race = raceData;
            return raceSetter;
        }

        private void Repopulate()
        {
            // The template must carry a race setter; otherwise nothing is cloned and an error is
            // logged.
            if (RootPopulatedObject.GetComponent<UICharacterCreationRaceSetter>())
            {
                List<RaceGameData> races = CharacterProgressionGameData.Instance.CharacterCreationValidRaces;
                ClearClones();
                for (int i = 0; i < races.Count; i++)
                {
                    UICharacterCreationRaceSetter clone = ActivateClone(races[i]);
                    clone.gameObject.name = "Race_" + clone.Race.Type.ToString();
                    clone.SignalValueChanged(UICharacterCreationElement.ValueType.Race);
                }

                // The template is hidden so that only the clones appear in the list.
                RootPopulatedObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Error: RootPopulatedObject on " + name + " is missing its UICharacterCreationRaceSetter component.");
            }
        }
    }
}
