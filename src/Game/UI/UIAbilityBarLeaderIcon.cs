/*
 * Shows a class resource on the ability bar as an icon, a tinted glow, a tooltip and a count
 * label. Set configures it either with a fixed sprite and a text tooltip or with a class, spell
 * level and Mode. UpdateQuantityLabel reads the count from the selected character, or from its
 * master when one is found. It runs every update and on each selection change, and it rewrites the
 * label only when the count differs from the last one shown. Set relies on both tooltip triggers
 * that OnyxAwake resolves, so OnyxAwake must run first.
 */
using UnityEngine;
using Game;
using TMPro;

namespace Game.UI
{
    public class UIAbilityBarLeaderIcon : UIParentSelectorListener<CharacterStats>
    {
        /// <summary>
        /// Picks which count the label shows; None shows no count and leaves the label untouched.
        /// </summary>
        public enum Mode
        {
            None,
            ClassPool,
            Accrued,
            Spellcasts,
        }

        public UISprite Background;
        public UISprite BackgroundGlow;
        public TextMeshPro Label;
        private UIActionBarTooltipTrigger m_textTooltipTrigger;
        private UITooltipContentTrigger m_abilityTooltipTrigger;

        public GameData.CharacterClassGameData CharacterClass;
        [Tooltip("If set, uses the class's accrued resource instead of the class pool.")]
        public Mode ResourceMode;
        public int SpellLevel;

        /// <summary>
        /// -1 marks the label as not yet written; both Set overloads reset it so that the next
        /// UpdateQuantityLabel writes the text even when the count is unchanged.
        /// </summary>
        private Onyx.OnyxInt m_lastQuantity = -1;

        protected override void OnyxAwake()
        {
            base.OnyxAwake();

            m_textTooltipTrigger = Background.GetComponent<UIActionBarTooltipTrigger>();
            // The text trigger must already exist on Background, while the content trigger is
            // added if missing; each Set enables one of them and disables the other.
            m_abilityTooltipTrigger = Background.gameObject.GetOrAddComponent<UITooltipContentTrigger>();
        }

        protected override void OnyxUpdate()
        {
            base.OnyxUpdate();

            UpdateQuantityLabel();
        }

        protected override void NotifySelectionChanged(CharacterStats selection)
        {
            base.NotifySelectionChanged(selection);

            UpdateQuantityLabel();
        }

        public void Set(string sprite, string tooltip)
        {
            // With Mode.None, UpdateQuantityLabel returns before touching the label, so the
            // cleared text stays empty.
            ResourceMode = Mode.None;
            Background.spriteName = sprite;
            BackgroundGlow.spriteName = string.Empty;
            Label.text = string.Empty;
            m_lastQuantity = -1;
            m_abilityTooltipTrigger.enabled = false;
            m_textTooltipTrigger.enabled = true;
            m_textTooltipTrigger.SetText(tooltip);
        }

        public void Set(GameData.CharacterClassGameData characterClass, int spellLevel, Mode mode)
        {
            SpellLevel = spellLevel;
            ResourceMode = mode;
            CharacterClass = characterClass;
            m_lastQuantity = -1;

            string sprite;
            // Only Accrued uses the accrued icon and a "Resource"-suffixed glow; every other mode,
            // None included, uses the power pool icon. For a DebugName of "Foo" the glow is
            // "leaderTint_FooResource" or "leaderTint_Foo".
            if (ResourceMode == Mode.Accrued)
            {
                SpriteKey icon = characterClass.GetAccruedResourceIcon();
                sprite = icon.SpriteName;
                BackgroundGlow.spriteName = "leaderTint_" + characterClass.DebugName + "Resource";
            }
            else
            {
                sprite = characterClass.GetPowerPoolIcon().SpriteName;
                BackgroundGlow.spriteName = "leaderTint_" + characterClass.DebugName;
            }

            Background.spriteName = sprite;

            switch (mode)
            {
                case Mode.Accrued:
                    m_abilityTooltipTrigger.enabled = false;
                    m_textTooltipTrigger.enabled = true;

                    m_textTooltipTrigger.SetText(characterClass.CharacterClassComponent.AccruedResourceNameStringTable, characterClass.AccruedResourceName);

                    Label.color = characterClass.LightColor.Color();
                break;

                case Mode.ClassPool:
                    m_abilityTooltipTrigger.enabled = true;
                    m_textTooltipTrigger.enabled = false;

                    // The tooltip content is built once, with the selection current at the time
                    // Set is called.
                    m_abilityTooltipTrigger.SetTooltipContent(new ClassPool(characterClass, ParentSelector.SelectedObject));

                    Label.color = characterClass.LightColor.Color();
                break;

                case Mode.Spellcasts:
                    m_abilityTooltipTrigger.enabled = true;
                    m_textTooltipTrigger.enabled = false;

                    m_abilityTooltipTrigger.SetTooltipContent(new SpellcastsTooltip(characterClass, ParentSelector.SelectedObject, spellLevel));

                    Label.color = characterClass.LightColor.Color();
                break;

                // None still shows the class sprites and glow, but it disables both tooltips and
                // resets the label colour to white.
                default:
                    m_abilityTooltipTrigger.enabled = false;
                    m_textTooltipTrigger.enabled = false;

                    Label.color = Color.white;
                break;
            }

            UpdateQuantityLabel();
        }

        private void UpdateQuantityLabel()
        {
            Onyx.OnyxInt quantity;
            // With no selection, every resource mode shows 0, while None returns and leaves the
            // label as it is.
            if ((Onyx.OnyxBehavior)ParentSelector.SelectedObject == null)
            {
                if (ResourceMode == Mode.None)
                    return;

                quantity = 0;
            }
            else
            {
                CharacterStats cs = ParentSelector.SelectedObject;
                // When FindMaster returns an object, its CharacterStats replaces the selection's,
                // so summons and companions show their master's counts.
                GameObject master = GameUtilities.FindMaster(ParentSelector.SelectedObject.gameObject);
                if (master != null)
                {
                    cs = ComponentUtils.GetComponent<CharacterStats>(master);
                }

                switch (ResourceMode)
                {
                    case Mode.None:
                        return;

                    case Mode.Accrued:
                        quantity = cs.GetAccruedResource(CharacterClass);
                        break;

                    case Mode.ClassPool:
                        quantity = cs.GetClassPowerPoolPointsAvailable(CharacterClass);
                        break;
                    case Mode.Spellcasts:
                        quantity = cs.GetSpellCastsRemaining(CharacterClass, SpellLevel);
                        break;
                    default:
                        // Thrown for any value outside the four declared modes.
                        throw new System.NotImplementedException();
                }
            }

            if (m_lastQuantity != quantity)
            {
                // Spellcasts gets a multiplication-sign prefix, so three remaining casts read
                // "×3"; the other modes show the bare number.
                if (ResourceMode == Mode.Spellcasts)
                {
                    Label.text = '\u00D7' + quantity.ToString();
                }
                else
                {
                    Label.text = quantity.ToString();
                }
                // Storing the shown count lets later frames skip the rewrite until the value
                // changes.
                m_lastQuantity = quantity;
            }
        }
    }
}
