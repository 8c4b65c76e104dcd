/*
 * Lists abilities from a class progression table by cloning one populator entry for each matching
 * unlock. The table and category come from Load, or from inspector-forced values that take
 * precedence. Load records them and calls ReloadCharacter, which repopulates only when the table
 * has changed. Entries are filtered by exact category, unlock style, an optional power level and
 * the passive flag. Style then decides from whether the character meets the requirements and
 * already knows the ability. The character comes from a parent instance selector or, failing that,
 * a parent creation selector.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Populates for each available ability in a specified unlock category.
    /// </summary>
    [ClassTooltip("Populates for each available ability in a specified unlock category.")]
    [RequireComponent(typeof(UIPopulator))]
    public class UICharacterCreationUnlockCategoryPopulator : UIParentCharacterSelectorListener
    {
        /// <summary>
        /// Available lists entries whose requirements are met and that are not known; AlreadyHas
        /// lists met and known entries; Unavailable lists unmet entries, known or not; All lists
        /// every entry whose requirements are met.
        /// </summary>
        public enum Style
        {
            Available, AlreadyHas, Unavailable, All
        }

        [SerializeField]
        private Style m_style = Style.AlreadyHas;
        [SerializeField]
        private ClassProgressionTableGameDataReference m_forcedTable = new ClassProgressionTableGameDataReference();
        /// <summary>
        /// Zero means no forced category; any other value overrides the loaded one.
        /// </summary>
        [SerializeField]
        private ProgressionCategoryFlag m_forcedCategory = 0;
        [SerializeField]
        private TextMeshPro m_titleLabel;
        [SerializeField]
        private bool m_excludePassiveAbilities;
        [SerializeField]
        private UIPopulator m_populator;
        [SerializeField]
        private UICharacterCreationAbilitySelectionCounter m_selectionCounter;

        private ClassProgressionTableGameData m_loadedTable;
        /// <summary>
        /// Starts as Empty so the first ReloadCharacter repopulates.
        /// </summary>
        private ClassProgressionTableGameData m_previousTable = ClassProgressionTableGameData.Empty;
        private ProgressionCategoryFlag m_loadedCategory;
        private ProgressionUnlockStyle m_loadedUnlockStyle = ProgressionUnlockStyle.Unlock;
        /// <summary>
        /// Zero turns the power level filter off.
        /// </summary>
        private int m_loadedPowerLevel = 0;
        private bool m_progressionTableChanged = false;

        private ClassProgressionTableGameData ProgressionTable
        {
            get
            {
                if (DataReference.IsNullOrEmpty(m_forcedTable) == false)
                {
                    return m_forcedTable.Data;
                }
                return m_loadedTable;
            }
        }

        private ProgressionCategoryFlag Category
        {
            get
            {
                if (m_forcedCategory != 0)
                {
                    return m_forcedCategory;
                }
                return m_loadedCategory;
            }
        }

        /// <summary>
        /// Throws when a forced table is set. For ReUnlock the title gets an extra formatted
        /// suffix.
        /// </summary>
        public void Load(ClassProgressionTableGameData table, ProgressionCategoryFlag category, ProgressionUnlockStyle unlockStyle = ProgressionUnlockStyle.Unlock, int powerLevel = 0)
        {
            if (DataReference.IsNullOrEmpty(m_forcedTable) == false)
            {
                throw new System.InvalidOperationException("Can't set table when a Forced Table is provided.");
            }

            if (m_titleLabel)
            {
                m_titleLabel.text = table.GetCategoryName(category);

                if (unlockStyle == ProgressionUnlockStyle.ReUnlock)
                {
                    m_titleLabel.text += GuiStringTable.Format(1731, GuiStringTable.GetText(2936));
                }
            }

            m_loadedTable = table;
            // Forces the next ReloadCharacter to repopulate even when the same table is loaded
            // again, for example with a new category.
            m_progressionTableChanged = true;

            m_loadedCategory = category;
            m_loadedUnlockStyle = unlockStyle;
            m_loadedPowerLevel = powerLevel;

            if (m_selectionCounter)
            {
                m_selectionCounter.AbilityCategory = category;
            }

            ReloadCharacter();
        }

        protected override void ReloadCharacter()
        {
            base.ReloadCharacter();

            // Repopulates when Load flagged a change, when no table has been built yet, or when
            // the effective table differs from the last one built.
            if (m_progressionTableChanged || DataObject.IsNullOrEmpty(m_previousTable) || m_previousTable.Equals(ProgressionTable) == false)
            {
                RepopulateAbilities();
                m_previousTable = ProgressionTable;
            }
        }

        private void RepopulateAbilities()
        {
            if (m_populator == null)
            {
                // Returns before the flag is cleared, so the next reload tries again.
                UIDebug.LogOnScreenWarning("No UIPopulator attached to object in scene: " + name, UIDebug.Department.Programming, 10.0f);
                return;
            }

            m_populator.ClearClones();

            foreach (UnlockableAbility unlockEntry in ProgressionTable.AbilityUnlocks)
            {
                // The category must match exactly: an entry with flags A|B is skipped when the
                // category is A alone.
                if (unlockEntry.Categories != Category || unlockEntry.UnlockStyle != m_loadedUnlockStyle)
                {
                    continue;
                }

                // With power level 3, an entry needing a minimum of 4 is dropped, while entries
                // needing 3 or less stay.
                if (m_loadedPowerLevel > 0 && unlockEntry.Prerequisites.PowerLevelRequirement.MinimumPowerLevel > m_loadedPowerLevel)
                {
                    continue;
                }

                GenericAbilityGameData ability;
                if (m_excludePassiveAbilities)
                {
                    // Only GenericAbilityGameData can be recognized as passive; other unlock types
                    // pass through this filter.
                    ability = unlockEntry.AddAbility as GenericAbilityGameData;
                    if (ability != null && ability.IsPassive)
                    {
                        continue; // exclude from populator
                    }
                }

                // Throws if neither parent selector has a character. Only the Unavailable style
                // lists entries whose requirements are not met.
                bool restrictedFromAbility = unlockEntry.RequirementsMet(GetCoreData()) == false;
                if (restrictedFromAbility && m_style != Style.Unavailable)
                {
                    continue;
                }

                bool hasAbility = false;

                // The instance selector takes precedence over the creation selector, as in
                // GetCoreData; with neither, hasAbility stays false.
                if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
                {
                    hasAbility = BaseProgressionTableGameData.CharacterHasAbility(unlockEntry.AddAbility, ParentInstanceSelector.SelectedObject);
                }
                else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
                {
                    hasAbility = ParentCreationSelector.SelectedObject.CoreData.KnownUnlockables.Contains(unlockEntry.AddAbility);
                }

                if (m_style == Style.AlreadyHas && !hasAbility)
                {
                    continue;
                }

                if (m_style == Style.Unavailable && restrictedFromAbility == false)
                {
                    continue;
                }

                if (m_style == Style.Available && (hasAbility || restrictedFromAbility))
                {
                    continue;
                }

                // A clone lacking the interface comes back null and is left without an entry.
                ISelectAnObjectMutable<UnlockableAbility> newClone = m_populator.ActivateClone<ISelectAnObjectMutable<UnlockableAbility>>();
                if (newClone != null)
                {
                    newClone.SelectedObject = unlockEntry;
                }
            }

            // With no clones, the whole element hides itself.
            if (m_populator.ActiveChildCount == 0)
            {
                gameObject.SetActive(false);
            }

            m_progressionTableChanged = false;
        }

        /// <summary>
        /// The instance selector yields a copy of its core data, while the creation selector's core
        /// data is returned directly.
        /// </summary>
        private CharacterStats.CoreData GetCoreData()
        {
            CharacterStats.CoreData data;
            if (ParentInstanceSelector != null && ParentInstanceSelector.SelectedObject != null)
            {
                data = ParentInstanceSelector.SelectedObject.GetCopyOfCoreData();
                return data;
            }
            else if (ParentCreationSelector != null && ParentCreationSelector.SelectedObject != null)
            {
                data = ParentCreationSelector.SelectedObject.CoreData;
                return data;
            }

            throw new System.NullReferenceException("No ISelectAnObject<CharacterStats> or ISelectAnObject<UICharacterCreationManager.Character> found above UICharacterCreationUnlockCategoryPopulator " + name);
        }
    }
}
