/*
 * Shows a summary of the character being created by building real CharacterStats and Equipment
 * components on this GameObject and reading labels from them. UpdateSummary first rebuilds those
 * components from the creation data. It then fills the name, stats, class, race and background
 * labels from the rebuilt components or the creation character. The rebuild runs on every enable,
 * and lazily when SelectedObject is first read. OnSelectedObjectChanged fires after each rebuild.
 */
using Game.GameData;
using Game.UI;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class UICharacterCreationSummary : UICharacterCreationElement, ISelectAnObject<CharacterStats>, IMonoBehaviour
    {
        [Header("Primary Info")]
        [SerializeField]
        private TextMeshPro m_nameLabel;
        [SerializeField]
        private TextMeshPro m_powerSourceLabel;
        [SerializeField]
        private TextMeshPro m_firstClassLabel;
        [SerializeField]
        private TextMeshPro m_secondClassLabel;
        [SerializeField]
        private TextMeshPro m_raceLabel;
        [SerializeField]
        private TextMeshPro m_backgroundLabel;
        [Header("Health")]
        [SerializeField]
        private TextMeshPro m_healthLabel;
        [Header("Accuracy")]
        [SerializeField]
        private TextMeshPro m_mainHandAccuracyLabel;
        [SerializeField]
        private TextMeshPro m_offHandAccuracyLabel;
        [Header("Defenses")]
        [SerializeField]
        private TextMeshPro m_deflectionLabel;
        [SerializeField]
        private TextMeshPro m_deflectionValueLabel;
        [SerializeField]
        private TextMeshPro m_fortitudeLabel;
        [SerializeField]
        private TextMeshPro m_fortitudeValueLabel;
        [SerializeField]
        private TextMeshPro m_reflexLabel;
        [SerializeField]
        private TextMeshPro m_reflexValueLabel;
        [SerializeField]
        private TextMeshPro m_willLabel;
        [SerializeField]
        private TextMeshPro m_willValueLabel;

        /// <summary>
        /// Both components live on this GameObject and are replaced together on each rebuild.
        /// </summary>
        private Equipment m_equipmentComponent;
        private CharacterStatsMutable m_characterStatsMutable;
        private OnyxEvent m_onSelectedObjectChanged = new OnyxEvent();

        private void UpdateName()
        {
            // The level is written as an ordinal and combined with the class title; that string
            // then fills the second slot of the name format.
            string levelAndClass = GuiStringTable.Format(1485, Ordinal.Get(SelectedObject.Level), SelectedObject.CharacterClassTitle);
            //3505
            int format = 3505;
            m_nameLabel.text = GuiStringTable.Format(format, m_character.Name, levelAndClass);
        }

        private void UpdateSubclass()
        {
            int format = 3504;
            int achievedDamage = 451;

            // At least one class is required; the second entry is read only when the character is
            // multiclass.
            CharacterClassGameData[] classes = m_character.ClassSelections;
            CharacterClassGameData firstClass = classes[0];
            CharacterSubClassGameData firstSubclass = m_character.GetSubClass(firstClass);
            // The global None subclass and an empty subclass are treated alike: the label shows
            // only the icon and the class name.
            if (GlobalReferencesGameData.Instance.NoneSubclass == firstSubclass
                || DataObject.IsNullOrEmpty(firstSubclass))
            {
                m_firstClassLabel.text = GetTooltippedGameDataIcon(firstClass) + " " + firstClass.GetDisplayName();
            }
            else
            {
                m_firstClassLabel.text = GuiStringTable.Format(format, GetTooltippedGameDataIcon(firstClass) + " " + firstClass.GetDisplayName(), firstSubclass.GetDisplayName());
            }

            // The second class label is hidden unless the character is multiclass with a filled
            // second class. The power source label below follows the same test, listing both power
            // pools or only the first.
            m_secondClassLabel.gameObject.SetActive(m_character.IsMulticlassCharacter && !DataObject.IsNullOrEmpty(classes[1]));
            if (m_character.IsMulticlassCharacter && !DataObject.IsNullOrEmpty(classes[1]))
            {
                CharacterClassGameData secondClass = classes[1];
                CharacterSubClassGameData secondSubclass = m_character.GetSubClass(secondClass);
                if (GlobalReferencesGameData.Instance.NoneSubclass == secondSubclass
                    || DataObject.IsNullOrEmpty(secondSubclass))
                {
                    m_secondClassLabel.text = GetTooltippedGameDataIcon(secondClass) + " " + secondClass.GetDisplayName();
                }
                else
                {
                    m_secondClassLabel.text = GuiStringTable.Format(format, GetTooltippedGameDataIcon(secondClass) + " " + secondClass.GetDisplayName(), secondSubclass.GetDisplayName());
                }

                int powerSourceFormat = achievedDamage;
                m_powerSourceLabel.text = GuiStringTable.Format(powerSourceFormat, TextTagging.CreateSpriteTag(firstClass.GetPowerPoolIcon()) + " " + firstClass.GetPowerPoolName(), TextTagging.CreateSpriteTag(secondClass.GetPowerPoolIcon()) + " " + secondClass.GetPowerPoolName());
            }
            else
            {
                m_powerSourceLabel.text = TextTagging.CreateSpriteTag(firstClass.GetPowerPoolIcon()) + " " + firstClass.GetPowerPoolName();
            }
        }

        private void UpdateSubrace()
        {
            int format = 3504;
            RaceGameData race = m_character.Race;
            SubraceGameData subrace = m_character.Subrace;
            m_raceLabel.text = GuiStringTable.Format(format, GetTooltippedGameDataIcon(race) + " " + race.GetDisplayName(), subrace.GetDisplayName());
        }

        private void UpdateBackground()
        {
            CultureGameData culture = m_character.Culture;
            BackgroundGameData background = m_character.Background;
            int format = 3505;
            m_backgroundLabel.text = GuiStringTable.Format(format, GetTooltippedGameDataIcon(culture) + " " + culture.GetDisplayName(), background.GetDisplayName());
        }

        /// <summary>
        /// Builds an icon tag from the data's sprite name, with a tooltip for that data, using the
        /// neuter gender for any gendered text.
        /// </summary>
        private string GetTooltippedGameDataIcon(IAbilityTooltipContent gameData)
        {
            return TextUtils.GetTooltippedIcon(gameData.GetSpriteIcon().SpriteName, gameData, Gender.Neuter);
        }

        private void UpdateStats()
        {
            // Cached health is cleared first so GetMaxHealth reflects the freshly applied
            // character; the "#0" format rounds to a whole number, so 42.6 shows as 43.
            SelectedObject.ResetCachedHealth();
            m_healthLabel.text = GuiStringTable.Format(451, SelectedObject.GetMaxHealth().ToString("#0"), SelectedObject.GetMaxHealth().ToString("#0"));
            // Accuracy reads m_characterEquipment, which adds an Equipment component if none
            // exists.
            m_mainHandAccuracyLabel.text = SelectedObject.CalculateAccuracyForUi(m_characterEquipment.PrimaryAttack, null, null, null).ToString();
            m_offHandAccuracyLabel.text = SelectedObject.CalculateAccuracyForUi(m_characterEquipment.SecondaryAttack, null, null, null).ToString();

            m_deflectionLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag(DefenseType.Deflect) + " " + GuiStringTable.GetDefenseTypeDatabaseString(DefenseType.Deflect);
            m_deflectionValueLabel.text = SelectedObject.CalculateDefense(DefenseType.Deflect).ToString();

            m_fortitudeLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag(DefenseType.Fortitude) + " " + GuiStringTable.GetDefenseTypeDatabaseString(DefenseType.Fortitude);
            m_fortitudeValueLabel.text = SelectedObject.CalculateDefense(DefenseType.Fortitude).ToString();

            m_reflexLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag(DefenseType.Reflex) + " " + GuiStringTable.GetDefenseTypeDatabaseString(DefenseType.Reflex);
            m_reflexValueLabel.text = SelectedObject.CalculateDefense(DefenseType.Reflex).ToString();

            m_willLabel.text = UICharacterStatIconGetter.GetDefenseTypeSpriteTag(DefenseType.Will) + " " + GuiStringTable.GetDefenseTypeDatabaseString(DefenseType.Will);
            m_willValueLabel.text = SelectedObject.CalculateDefense(DefenseType.Will).ToString();
        }

        /// <summary>
        /// When a stats component already exists, both old components are destroyed at once, not at
        /// frame end, before fresh ones are added.
        /// </summary>
        private void UpdateSelectedObject()
        {
            if (m_characterStatsMutable)
            {
                ResourceManager.DestroyComponentImmediate(m_characterStatsMutable);
                ResourceManager.DestroyComponentImmediate(m_equipmentComponent);
            }

            m_characterStatsMutable = ResourceManager.AddComponent<CharacterStatsMutable>(gameObject);
            m_equipmentComponent = ResourceManager.AddComponent<Equipment>(gameObject);

            // The preview stats do not register abilities with the ability manager, and they count
            // as a party member.
            m_characterStatsMutable.AbilityList.ShouldRegisterAbilitiesWithAbilityManager = false;
            m_characterStatsMutable.IsPartyMember = true;

            // Applies the whole creation character (ValueType.All) onto this GameObject using the
            // manager's creation type, which fills the new components.
            m_character.ApplyTo(UISingletonHudWindow<UICharacterCreationManager>.Instance.CreationType, gameObject, false, true, false, ValueType.All);
            m_characterStatsMutable.HandleAttackMeleeAttachment(false);

            // The event fires after the rebuild, so listeners see the new stats.
            OnSelectedObjectChanged.Trigger();
        }

        /// <summary>
        /// UpdateSelectedObject must run first, because every later step reads the components it
        /// creates.
        /// </summary>
        private void UpdateSummary()
        {
            UpdateSelectedObject();
            UpdateName();
            UpdateStats();
            UpdateSubclass();
            UpdateSubrace();
            UpdateBackground();
        }

        /// <summary>
        /// Adds Equipment lazily so that accuracy can be read even before any rebuild.
        /// </summary>
        private Equipment m_characterEquipment
        {
            get
            {
                if (!m_equipmentComponent)
                {
                    m_equipmentComponent = ResourceManager.AddComponent<Equipment>(gameObject);
                }

                return m_equipmentComponent;
            }
        }

        protected override void OnyxEnable()
        {
            base.OnyxEnable();
            UpdateSummary();
        }

        /// <summary>
        /// The first read with no stats component triggers a full rebuild, so the caller gets a
        /// populated component.
        /// </summary>
        public CharacterStats SelectedObject
        {
            get
            {
                if (!m_characterStatsMutable)
                {
                    UpdateSelectedObject();
                }

                return m_characterStatsMutable;
            }
        }

        public OnyxEvent OnSelectedObjectChanged
        {
            get
            {
                return m_onSelectedObjectChanged;
            }
        }
    }
}
