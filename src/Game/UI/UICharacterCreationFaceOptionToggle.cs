/*
 * Shows or hides the head, hair and facial hair option objects each time this component is
 * enabled, based on how many model variations the active character has for each appearance type.
 * One list is filled from the character creation manager for head, then hair, then facial hair,
 * and is cleared between the queries. An object is hidden when its type has zero or one variation,
 * since there is then nothing to pick, and shown otherwise.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;
using Onyx;
using TMPro;

namespace Game.UI
{
    public class UICharacterCreationFaceOptionToggle : OnyxBehavior
    {
        public GameObject HeadApperance;
        public GameObject FacialHairAppearance;
        public GameObject HairAppearance;

        /// <summary>
        /// Read from the manager singleton on every access, so each query sees whichever character
        /// is active at that moment.
        /// </summary>
        private CharacterCreationCharacter m_character
        {
            get
            {
                return UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter;
            }
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            var appearances = new List<string>();
            UICharacterCreationManager.GetModelVariations(appearances, m_character, UICharacterCreationAppearanceSetter.AppearanceType.Head);

            // Unassigned fields are skipped; for example, two head variations show HeadApperance,
            // while one hides it.
            if (HeadApperance && appearances.Count <= 1)
            {
                HeadApperance.SetActive(false);
            }
            else if (HeadApperance)
            {
                HeadApperance.SetActive(true);
            }

            // Clearing first keeps head entries out of the hair count.
            appearances.Clear();
            UICharacterCreationManager.GetModelVariations(appearances, m_character, UICharacterCreationAppearanceSetter.AppearanceType.Hair);

            if (HairAppearance && appearances.Count <= 1)
            {
                HairAppearance.SetActive(false);
            }
            else if (HairAppearance)
            {
                HairAppearance.SetActive(true);
            }

            appearances.Clear();
            UICharacterCreationManager.GetModelVariations(appearances, m_character, UICharacterCreationAppearanceSetter.AppearanceType.FacialHair);

            if (FacialHairAppearance && appearances.Count <= 1)
            {
                FacialHairAppearance.SetActive(false);
            }
            else if (FacialHairAppearance)
            {
                FacialHairAppearance.SetActive(true);
            }

        }
    }
}
