/*
 * When enabled, creates one clone for each background the active character's culture offers and
 * gives each clone its background in list order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationBackgroundPopulator : UIPopulator
    {
        /// <summary>
        /// A reused buffer; the m_bgSetters getter clears and refills it from m_clones on every
        /// access, so any list it returns is only valid until the next access.
        /// </summary>
        private readonly List<UICharacterCreationBackgroundSetter> s_bgSetters =
            new List<UICharacterCreationBackgroundSetter>();
        
        private static readonly System.Func<GameObject, UICharacterCreationBackgroundSetter> s_extractBGSetter =
            obj => obj.GetComponent<UICharacterCreationBackgroundSetter>();

        private List<UICharacterCreationBackgroundSetter> m_bgSetters
        {
            get
            {
                s_bgSetters.Clear();
                s_bgSetters.AddRange(m_clones.Select(s_extractBGSetter));
                return s_bgSetters;
            }
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();

            CultureGameData culture = UICharacterCreationManager.Instance.ActiveCharacter.Culture;
            List<BackgroundGameData> backgrounds = culture.CharacterCreationBackgrounds;
            // After Populate, index i of the clone setters lines up with backgrounds[i]. Note that
            // m_bgSetters is rebuilt on each loop pass.
            Populate(backgrounds.Count);
            for (int i = 0; i < backgrounds.Count; ++i)
            {
                m_bgSetters[i].Background = backgrounds[i];
            }
        }
    }
}
