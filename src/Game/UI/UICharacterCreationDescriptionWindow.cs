/*
 * Side panel that describes what the player is inspecting during character creation: a stat block,
 * a skill assist breakdown, flavor text, subrace bonus text, and a button that opens an ability
 * tree preview for classes. Set shows the parts that fit the content's type, SetDefaultString
 * shows only plain text, and Clear hides everything. Each serialized part is checked before use,
 * and the last content given to Set is kept for the button click.
 */
using UnityEngine;
using Onyx;
using Game.GameData;

namespace Game.UI
{
    public class UICharacterCreationDescriptionWindow : OnyxBehavior
    {
        [SerializeField]
        private UISkillAssistContent m_skillAssistContent;
        [SerializeField]
        private TMPro.TextMeshPro m_summaryLabel;
        [SerializeField]
        private BoxCollider m_summaryCollider;
        [SerializeField]
        private TMPro.TextMeshPro m_bulletsLabel;
        [SerializeField]
        private BoxCollider m_bulletsCollider;
        [SerializeField]
        private UIMultiSpriteImageButton m_button1;
        [SerializeField]
        private GameObject m_longDescDivider;
        [SerializeField]
        private UICapitularLabel m_longDescLabel;
        [SerializeField]
        private TMPro.TextMeshPro m_bonusDescLabel;

        #region UI Events

        protected override void OnyxAwake()
        {
            base.OnyxAwake();
            // The handler is attached once on awake and reads m_content, so it acts on whatever
            // Set last stored.
            m_button1.onClick += OnButton1Click;
        }

        #endregion

        /// <summary>
        /// Last content given to Set, or null after SetDefaultString or Set(null); only the button
        /// handler reads it.
        /// </summary>
        IInspectable m_content;

        public void SetDefaultString(string text)
        {
            // Hides every part except the long description label, which takes the text and stays
            // hidden when the text is null or empty. Nulling m_content makes the button click do
            // nothing.
            m_content = null;
            if (m_skillAssistContent)
            {
                m_skillAssistContent.gameObject.SetActive(false);
            }
            if (m_summaryLabel)
            {
                m_summaryLabel.gameObject.SetActive(false);
            }
            if (m_summaryCollider)
            {
                m_summaryCollider.gameObject.SetActive(false);
            }
            if (m_bulletsLabel)
            {
                m_bulletsLabel.gameObject.SetActive(false);
            }
            if (m_bulletsCollider)
            {
                m_bulletsCollider.gameObject.SetActive(false);
            }
            if (m_button1)
            {
                m_button1.gameObject.SetActive(false);
            }
            if (m_longDescDivider)
            {
                m_longDescDivider.gameObject.SetActive(false);
            }
            if (m_longDescLabel)
            {
                m_longDescLabel.text = text;
                m_longDescLabel.gameObject.SetActive(!string.IsNullOrEmpty(m_longDescLabel.text));
            }
            if (m_bonusDescLabel)
            {
                m_bonusDescLabel.gameObject.SetActive(false);
            }
        }

        public void Set(IInspectable content)
        {
            m_content = content;
            // Null content is stored and then hides all parts through Clear.
            if(content == null)
            {
                Clear();
                return;
            }
            if(m_summaryLabel)
            {
                m_summaryLabel.gameObject.SetActive(false);
            }
            if (m_summaryCollider)
            {
                m_summaryCollider.gameObject.SetActive(false);
            }
            // Stays true when there is no bullets label, which also keeps the bullets collider
            // hidden.
            bool isStatBlockEmpty = true;
            if (m_bulletsLabel)
            {
                // Class data uses a skill stat block that also depends on whether the active
                // character is multiclass; other content uses its stat block for the target
                // character. Color symbols are stripped and the text trimmed, so a block of only
                // whitespace counts as empty.
                if (content is CharacterClassGameData)
                {
                    m_bulletsLabel.text = NGUITools.StripColorSymbols((content as CharacterClassGameData).GetSkillStatBlock(UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter, UISingletonHudWindow<UICharacterCreationManager>.Instance.ActiveCharacter.IsMulticlassCharacter).Trim());
                }
                else
                {
                    m_bulletsLabel.text = NGUITools.StripColorSymbols(content.GetStatBlock(UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter).Trim());
                }
                isStatBlockEmpty = string.IsNullOrEmpty(m_bulletsLabel.text);
                m_bulletsLabel.gameObject.SetActive(!isStatBlockEmpty);
            }
            if (m_bulletsCollider)
            {
                m_bulletsCollider.gameObject.SetActive(!isStatBlockEmpty);
            }

            // Skills show the assist breakdown, class data leaves the assist panel as it was, and
            // any other content hides it.
            if(content is SkillGameData)
            {
                SetSkillAssistContent(content as SkillGameData);
            }
            else if(!(content is CharacterClassGameData))
            {
                if (m_skillAssistContent)
                {
                    m_skillAssistContent.gameObject.SetActive(false);
                }
            }

            if(m_button1)
            {
                // Only class and subclass data show the button, labeled from the Gui string table
                // through a label component that is added if missing.
                if (content is CharacterClassGameData || content is CharacterSubClassGameData)
                {
                    m_button1.gameObject.SetActive(true);
                    ResourceManager.GetOrAddComponent<DatabaseStringLabel>(m_button1.TextLabel.gameObject).SetString(StringTableType.Gui, 2912, Gender.Neuter);
                }
                else
                {
                    m_button1.gameObject.SetActive(false);
                }
            }
            if (m_longDescLabel)
            {
                var uiGlossary = m_longDescLabel.TextLabel.GetComponent<UIGlossaryEnabledLabel>();
                // With glossary support, the content's glossary entry becomes IgnoreTerm;
                // otherwise IgnoreTerm is cleared so no earlier content's term is kept.
                if(uiGlossary != null)
                {
                    var glossaryHaver = content as IHasGlossaryEntry;
                    if (glossaryHaver != null)
                        uiGlossary.IgnoreTerm.Assign( glossaryHaver.GetGlossaryEntry() );
                    else
                        uiGlossary.IgnoreTerm.Clear();
                }
                m_longDescLabel.text = content.GetFlavorText();
                m_longDescLabel.gameObject.SetActive(!string.IsNullOrEmpty(m_longDescLabel.text));
            }
            if (m_longDescDivider)
            {
                // Hidden for subclasses; otherwise it follows whether the long description has
                // text.
                if (content is CharacterSubClassGameData)
                {
                    m_longDescDivider.gameObject.SetActive(false);
                }
                else
                {
                    m_longDescDivider.gameObject.SetActive(!string.IsNullOrEmpty(m_longDescLabel.text));
                }
            }
            // Hidden here and shown again only by the subrace branch below.
            if (m_bonusDescLabel)
            {
                m_bonusDescLabel.gameObject.SetActive(false);
            }

            // For a subrace, when all three labels exist, its description text replaces the flavor
            // text and its effects fill the bonus label. The long label keeps the active state set
            // from the flavor text above.
            if (m_longDescLabel && m_bulletsLabel && m_bonusDescLabel && content is SubraceGameData)
            {
                m_longDescLabel.text = (content as SubraceGameData).GetDescriptionText();
                // The leading newline means this text is never empty, so the bonus label is shown
                // whenever this branch runs.
                m_bonusDescLabel.text = "\n" + (content as SubraceGameData).GetSubraceEffects();
                m_bonusDescLabel.gameObject.SetActive(!string.IsNullOrEmpty(m_bonusDescLabel.text));
            }
        }
        private void OnButton1Click(GameObject sender)
        {
            // The selected character's primary and secondary classes are read. On the second base
            // class or second subclass step the secondary class tree is previewed, otherwise the
            // primary one. m_content only decides whether to act.
            if(m_content is CharacterClassGameData || m_content is CharacterSubClassGameData)
            {
                CharacterClassGameData primaryClassData = CharacterClassGameData.Empty;
                CharacterClassGameData secondaryClassData = CharacterClassGameData.Empty;
                IHasCharacterClassesUtility.GetPrimarySecondaryClasses(UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject, out primaryClassData, out secondaryClassData);
                var controller = UISingletonHudWindow<UICharacterCreationManager>.Instance.GetCurrentControllerType();
                if (controller == UICharacterCreationController.ControllerType.Cre_BaseClass2 || controller == UICharacterCreationController.ControllerType.Cre_SubClass2)
                {
                    UISingletonHudWindow<UIAbilitySelectionManager>.Instance.ShowPreviewAbilityTreeWindow(UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject, UIAbilitySelectionManager.ButtonLayout.Close, secondaryClassData);
                }
                else
                {
                    UISingletonHudWindow<UIAbilitySelectionManager>.Instance.ShowPreviewAbilityTreeWindow(UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject, UIAbilitySelectionManager.ButtonLayout.Close, primaryClassData);
                }
            }
        }

        /// <summary>
        /// Hides every part without changing m_content or any label text.
        /// </summary>
        public void Clear()
        {
            if (m_skillAssistContent)
            {
                m_skillAssistContent.gameObject.SetActive(false);
            }
            if (m_summaryLabel)
            {
                m_summaryLabel.gameObject.SetActive(false);
            }
            if (m_summaryCollider)
            {
                m_summaryCollider.gameObject.SetActive(false);
            }
            if (m_bulletsLabel)
            {
                m_bulletsLabel.gameObject.SetActive(false);
            }
            if (m_bulletsCollider)
            {
                m_bulletsCollider.gameObject.SetActive(false);
            }
            if(m_button1)
            {
                m_button1.gameObject.SetActive(false);
            }
            if (m_longDescDivider)
            {
                m_longDescDivider.gameObject.SetActive(false);
            }
            if (m_longDescLabel)
            {
                m_longDescLabel.gameObject.SetActive(false);
            }
            if (m_bonusDescLabel)
            {
                m_bonusDescLabel.gameObject.SetActive(false);
            }
        }

        private void SetSkillAssistContent(SkillGameData skillData)
        {
            if (m_skillAssistContent)
            {
                // Stack count is 1 when the selected character has this skill as its active or
                // passive selection, else 0. It feeds both the assist calculation and the panel.
                int stackCount = !UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject.ActiveSkillSelection.Equals(skillData) 
                    && !UISingletonHudWindow<UICharacterCreationManager>.Instance.SelectedObject.PassiveSkillSelection.Equals(skillData)
                    ? 0 : 1;
                AssistBreakdown stats = new AssistBreakdown(UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter, skillData);
                CharacterStats loadoutStats = UISingletonHudWindow<UICharacterCreationManager>.Instance.TargetCharacter.GetComponent<CharacterStats>();
                // Without CharacterStats on the target, the breakdown is shown as constructed,
                // with no assist calculation.
                if (loadoutStats)
                {
                    loadoutStats.CalculateSkillWithAssists(skillData, stackCount, stats);
                }
                m_skillAssistContent.gameObject.SetActive(true);
                m_skillAssistContent.Set(stats, Color.black, stackCount);
            }
        }
    }
}
