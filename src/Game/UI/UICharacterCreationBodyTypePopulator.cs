/*
 * Every time it is enabled, rebuilds the body-type toggles: one clone for each race valid in
 * character creation except Godlike, each named after its race type and synced to the character's
 * current body type. Afterwards it hides the template.
 */
using UnityEngine;
using System.Collections.Generic;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationBodyTypePopulator : UIPopulator
    {
        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            Repopulate();
        }

        /// <summary>
        /// Activates a clone and binds it to the given race before returning it.
        /// </summary>
        private UICharacterCreationBodyTypeSetter ActivateClone(RaceGameData raceData)
        {
            var setter = ActivateClone<UICharacterCreationBodyTypeSetter>();
            setter.RacialBodyType = raceData;
            return setter;
        }

        private void Repopulate()
        {
            // The template must carry a body-type setter component; otherwise an error is logged
            // and no toggles are built.
            if (RootPopulatedObject.GetComponent<UICharacterCreationBodyTypeSetter>())
            {
                List<RaceGameData> allBodyTypes = CharacterProgressionGameData.Instance.CharacterCreationValidRaces;

                // Existing clones are cleared first so that repeated enables do not pile up
                // duplicate toggles.
                ClearClones();
                for (int i = 0; i < allBodyTypes.Count; ++i)
                {
                    if (allBodyTypes[i].Type != Race.Godlike)
                    {
                        UICharacterCreationBodyTypeSetter bodyTypeSetter = ActivateClone(allBodyTypes[i]);
                        bodyTypeSetter.name = "Bodytype_" + bodyTypeSetter.RacialBodyType.Type.ToString();
                        // Signalling BodyType straight away lets each new toggle show whether it
                        // matches the character's current body type.
                        bodyTypeSetter.SignalValueChanged(UICharacterCreationElement.ValueType.BodyType);
                    }
                }

                // The template is hidden so that only the clones are visible.
                RootPopulatedObject.SetActive(false);
            }
            else
            {
                Debug.LogError("Error: RootPopulatedObject on " + this.name + " is missing its UICharacterCreationRaceTableBodyType component.");
            }
        }
    }
}
