/*
 * Builds one clone per valid culture from the progression game data and gives each clone's setter
 * its culture. It forwards every setter's selection event through its own OnCultureSelect, so
 * listeners subscribe here once rather than to each setter. InitClone subscribes each clone as it
 * is made, and OnyxDestroy unsubscribes from the setters before the base teardown runs.
 */
using Game.GameData;
using Onyx;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationCulturePopulator : UIPopulator
    {
        private OnyxEvent<UICharacterCreationCultureSetter> m_onCultureSelect = new OnyxEvent<UICharacterCreationCultureSetter>();
        public OnyxEvent<UICharacterCreationCultureSetter> OnCultureSelect
        {
            get { return m_onCultureSelect; }
        }
        private static Func<GameObject, UICharacterCreationCultureSetter> s_extractCultureSetter = obj => obj.GetComponent<UICharacterCreationCultureSetter>();
        private static List<UICharacterCreationCultureSetter> s_cultureSetters = new List<UICharacterCreationCultureSetter>();
        /// <summary>
        /// Rebuilds the shared static list from m_clones on every read, so each access walks all
        /// clones. Every instance gets back the same list object, so don't keep it across another
        /// read.
        /// </summary>
        private List<UICharacterCreationCultureSetter> m_cultureSetters
        {
            get
            {
                s_cultureSetters.Clear();
                s_cultureSetters.AddRange(m_clones.Select(s_extractCultureSetter));
                return s_cultureSetters;
            }
        }

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            var cultureList = CharacterProgressionGameData.Instance.CharacterCreationValidCultures;
            Populate(cultureList.Count);
            // Pairs clone i with culture i and relies on Populate having made one clone per
            // culture.
            for (int i = 0; i < m_cultureSetters.Count; i++)
            {
                m_cultureSetters[i].Culture = cultureList[i];
            }
        }
        protected override void OnyxDestroy()
        {
            for (int i = 0; i < m_cultureSetters.Count; i++)
            {
                m_cultureSetters[i].OnCultureSelect.UnsubscribeSafe(HandleCultureSelect);
            }
            base.OnyxDestroy();
        }
        protected override void InitClone(GameObject clone)
        {
            base.InitClone(clone);
            clone.GetComponent<UICharacterCreationCultureSetter>().OnCultureSelect.Subscribe(HandleCultureSelect);
        }
        private void HandleCultureSelect(UICharacterCreationCultureSetter selectedCultureSetter)
        {
            OnCultureSelect.Trigger(selectedCultureSetter);
        }
    }
}
