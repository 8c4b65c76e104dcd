/*
 * Holds a character being built or levelled up in character creation. Race, classes, attributes
 * and skills live in a CharacterStats.CoreData, while appearance, portrait, model paths and
 * ability choices are plain fields. GetFrom fills it from a character object's CharacterStats,
 * NPCAppearance and Portrait components, and the UI then edits it. ApplyTo writes it back onto a
 * character object, and its value type decides which visual steps run again. ClassSelections
 * records the chosen classes, and DeselectClass, RemoveAllAbilitiesByClass and the
 * CalculateAutoGrantAbilities methods keep the ability lists in step with those classes, which
 * GetSelectedAndGrantedAbilities merges for ApplyTo.
 */
using Game.GameData;
using Onyx;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI 
{ 
    /// <summary>
    /// Working copy of the choices made in character creation or level up. Most properties read and
    /// write straight through to CoreData, which starts with the creation base attributes.
    /// </summary>
    public class CharacterCreationCharacter : IHasCharacterClasses, IDisplayName, IGender
    {
        /// <summary>
        /// Creates a fresh CoreData and sets every entry of its base attribute array to the same
        /// creation base value. For example, if that value is 10, each attribute starts at 10 until
        /// the UI changes it.
        /// </summary>
        public CharacterCreationCharacter()
        {
            CoreData = new CharacterStats.CoreData();
            // BaseStats reads straight from CoreData.BaseAttributes, so this loop writes into
            // CoreData's own array. CoreData must be assigned first, which the line above does.
            for (int i = 0; CoreData != null && i < BaseStats.Length; ++i)
            {
                BaseStats[i] = ProgressionTableManagerGameData.Instance.CharacterCreationBaseStat;
            }
        }

        #region Properties

        /// <summary>
        /// Gives IGender callers the Gender enum by casting the stored GenderGameData. The public
        /// Gender property below returns the data object itself.
        /// </summary>
        Gender IGender.Gender
        {
            get
            {
                return (Gender)this.CoreData.Gender;
            }
        }

        /// <summary>
        /// Gender, Race, Subrace, class level data, Culture, Background and Speaker all pass
        /// straight through to CoreData. Replacing CoreData, as GetFrom does, changes what every
        /// one of them returns.
        /// </summary>
        public GenderGameData Gender
        {
            get
            {
                return this.CoreData.Gender;
            }

            set
            {
                this.CoreData.Gender = value;
            }
        }

        public RaceGameData Race
        {
            get
            {
                return this.CoreData.Race;
            }

            set
            {
                this.CoreData.Race = value;
            }
        }

        public SubraceGameData Subrace
        {
            get
            {
                return this.CoreData.Subrace;
            }

            set
            {
                this.CoreData.Subrace = value;
            }
        }

        /// <summary>
        /// Returns or replaces CoreData's own dictionary. Edits to the returned dictionary
        /// therefore land in CoreData, and ApplyTo passes this dictionary to CopyClassLevelData.
        /// </summary>
        public Dictionary<CharacterClassGameData, CharacterClassLevelData> AllClassLevelData
        {
            get
            {
                return this.CoreData.AllClassLevelData;
            }

            set
            {
                this.CoreData.AllClassLevelData = value;
            }
        }

        public CultureGameData Culture
        {
            get
            {
                return this.CoreData.Culture;
            }

            set
            {
                this.CoreData.Culture = value;
            }
        }

        public BackgroundGameData Background
        {
            get
            {
                return this.CoreData.Background;
            }

            set
            {
                this.CoreData.Background = value;
            }
        }

        public SpeakerGameData Speaker
        {
            get
            {
                return this.CoreData.Speaker;
            }

            set
            {
                this.CoreData.Speaker = value;
            }
        }

        /// <summary>
        /// Unlike the properties around it, this value is held on this object and not in CoreData.
        /// GetFrom reads it from the stats' PersonalityData, and ApplyTo pushes it with
        /// SetPersonality.
        /// </summary>
        public PersonalityGameData Personality { get; set; }

        /// <summary>
        /// The array belongs to CoreData, so writes through this property change CoreData directly.
        /// It is indexed by AttributeType.
        /// </summary>
        public int[] BaseStats
        {
            get
            {
                return this.CoreData.BaseAttributes;
            }
        }

        /// <summary>
        /// Returns CoreData's skill dictionary itself, so any change made through it changes
        /// CoreData.
        /// </summary>
        public Dictionary<SkillGameData, int> SkillValues
        {
            get
            {
                return CoreData.SkillValues;
            }
        }

        /// <summary>
        /// One list shared by every instance. The SubclassSelections getter clears and refills it
        /// on each read.
        /// </summary>
        static List<CharacterSubClassGameData> s_subclassSelections = new List<CharacterSubClassGameData>();
        /// <summary>
        /// Looks up the subclass for each class slot and keeps only those that are not Empty.
        /// Because the list is static, a reference kept from an earlier read sees its contents
        /// replaced on the next read, from any instance.
        /// </summary>
        public List<CharacterSubClassGameData> SubclassSelections
        {
            get
            {
                s_subclassSelections.Clear();
                for (int i = 0; i < this.ClassSelections.Length; ++i)
                {
                    CharacterSubClassGameData subclass = this.GetSubClass(this.ClassSelections[i]);
                    if (subclass != CharacterSubClassGameData.Empty)
                    {
                        s_subclassSelections.Add(subclass);
                    }
                }

                return s_subclassSelections;
            }
        }

        public CharacterClassGameData LastClassSelection { get; set; }
        /// <summary>
        /// A character counts as multiclassed when ClassSelections has more than one slot. The
        /// setter only resizes the array: going from 1 to 2 keeps slot 0 and adds a null slot 1,
        /// and going from 2 to 1 drops slot 1 without touching class level data or abilities.
        /// </summary>
        public bool IsMulticlassCharacter
        {
            get
            {
                return this.ClassSelections.Length > 1;
            }

            set
            {
                if (value != IsMulticlassCharacter)
                {
                    Array.Resize(ref this.ClassSelections, value ? 2 : 1);
                }
            }
        }

        /// <summary>
        /// Portrait texture paths. ApplyTo passes only the small path to Portrait.SetTextures.
        /// </summary>
        public string CharacterPortraitLargePath = string.Empty;
        public string CharacterPortraitSmallPath = string.Empty;
        public int PortraitIndex = -1;

        /// <summary>
        /// Holds one entry per class slot, with either one or two slots as set by
        /// IsMulticlassCharacter. An unused or deselected slot holds null.
        /// </summary>
        public CharacterClassGameData[] ClassSelections = new CharacterClassGameData[1];

        /// <summary>
        /// Starts null but the constructor assigns it, and GetFrom replaces it. Most properties
        /// dereference it without a null check.
        /// </summary>
        public CharacterStats.CoreData CoreData = null;

        /// <summary>
        /// Tint colours. SetColor and GetColor map CharacterColorType values to these fields, and
        /// SetDefaultAppearance fills them from configured defaults or random picks.
        /// </summary>
        public Color SkinColor = Color.white;
        public Color SkinColor2 = Color.white;
        public Color HairColor = Color.white;
        public Color HairColor2 = Color.white;
        public Color MajorColor = Color.white;
        public Color MinorColor = Color.white;
        public Color EyeColor = Color.white;

        public GameData.SkillGameData ActiveSkillSelection;
        public GameData.SkillGameData PassiveSkillSelection;

        /// <summary>
        /// Visual data paths for the three swappable pieces. SetModel writes them, and ApplyTo
        /// passes them to NPCAppearance.SetVisualData outside level up.
        /// </summary>
        public string HairModel = string.Empty;
        public string FacialHairModel = string.Empty;
        public string HeadModel = string.Empty;

        public Grimoire EquippedGrimoire;

        public bool HasHead = true;
        public bool HasHair = true;
        public bool HasFacialHair;

        public bool CanSpellShape;

        /// <summary>
        /// GetFrom overwrites these objects' fields one by one rather than replacing the objects.
        /// </summary>
        public AppearancePiece HairAppearance = new AppearancePiece();
        public AppearancePiece FacialHairAppearance = new AppearancePiece();
        public AppearancePiece HeadAppearance = new AppearancePiece();

        public string SkinOverride = string.Empty;
        public string NudeModelOverride = string.Empty;
        public string SkinPathOverride = string.Empty;
        public string NudeAppearanceOverride = string.Empty;

        public EquipmentSetData ClassEquipmentSetData;

        /// <summary>
        /// GetFrom sets this from the source character's stats Level.
        /// </summary>
        public int StartingLevel;
        public Race RacialBodyType;

        /// <summary>
        /// The user's ability picks, grouped per selection state. RemoveAllAbilitiesByClass drops
        /// the states whose CharacterClass matches a removed class.
        /// </summary>
        public List<UICharacterCreationManager.AbilitySelectionState> AbilitySelectionStates = new List<UICharacterCreationManager.AbilitySelectionState>();
        /// <summary>
        /// Filled only by the CalculateAutoGrantAbilities methods, which clear it first. ApplyTo
        /// adds these to the character ahead of the selected abilities.
        /// </summary>
        public List<UnlockableAbility> AutoGrantedAbilities = new List<UnlockableAbility>();

        public string Name = string.Empty;
        public string AnimalName = string.Empty;
        #endregion

        #region Public Methods
        /// <summary>
        /// Throws NotImplementedException for any colour type without a field, whereas GetColor
        /// returns white for the same input.
        /// </summary>
        public void SetColor(CharacterColorType type, Color color)
        {
            switch (type)
            {
                case CharacterColorType.Major:
                    MajorColor = color;
                    break;
                case CharacterColorType.Minor:
                    MinorColor = color;
                    break;
                case CharacterColorType.Hair:
                    HairColor = color;
                    break;
                case CharacterColorType.Hair2:
                    HairColor2 = color;
                    break;
                case CharacterColorType.Skin:
                    SkinColor = color;
                    break;
                case CharacterColorType.Skin2:
                    SkinColor2 = color;
                    break;
                case CharacterColorType.Eye:
                    EyeColor = color;
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        public Color GetColor(CharacterColorType type)
        {
            switch (type)
            {
                case CharacterColorType.Major:
                    return MajorColor;
                case CharacterColorType.Minor:
                    return MinorColor;
                case CharacterColorType.Hair:
                    return HairColor;
                case CharacterColorType.Hair2:
                    return HairColor2;
                case CharacterColorType.Skin:
                    return SkinColor;
                case CharacterColorType.Skin2:
                    return SkinColor2;
                case CharacterColorType.Eye:
                    return EyeColor;
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// Forwards to CoreData, so the result depends on the CoreData currently assigned.
        /// </summary>
        public Dictionary<CharacterClassGameData, CharacterClassLevelData> GetAllClassLevelData()
        {
            return CoreData.GetAllClassLevelData();
        }

        /// <summary>
        /// Returns an empty string for appearance types other than facial hair, hair and head.
        /// SetModel throws for those same types instead.
        /// </summary>
        public string GetModel(UICharacterCreationAppearanceSetter.AppearanceType appearanceType)
        {
            switch (appearanceType)
            {
                case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
                    return FacialHairModel;
                case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
                    return HairModel;
                case UICharacterCreationAppearanceSetter.AppearanceType.Head:
                    return HeadModel;
                default:
                    return string.Empty;
            }
        }

        public void SetModel(UICharacterCreationAppearanceSetter.AppearanceType appearanceType, string path)
        {
            switch (appearanceType)
            {
                case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
                    this.FacialHairModel = path;
                    break;
                case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
                    this.HairModel = path;
                    break;
                case UICharacterCreationAppearanceSetter.AppearanceType.Head:
                    this.HeadModel = path;
                    break;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// This is a partial copy. CoreData goes through CoreData.Copy, but Personality,
        /// ClassSelections, the Has* flags, the appearance pieces, the grimoire, ability selections
        /// and the equipment set are left at their defaults. A caller needing any of those must set
        /// them on the copy.
        /// </summary>
        public CharacterCreationCharacter CopyOf()
        {
            CharacterCreationCharacter c = new CharacterCreationCharacter();
            c.CoreData = CoreData.Copy();
            c.Name = String.Copy(this.Name);
            c.AnimalName = this.AnimalName;
            c.SkinColor = this.SkinColor;
            c.SkinColor2 = this.SkinColor2;
            c.HairColor = this.HairColor;
            c.HairColor2 = this.HairColor2;
            c.MajorColor = this.MajorColor;
            c.MinorColor = this.MinorColor;
            c.EyeColor = this.EyeColor;
            c.CharacterPortraitLargePath = CharacterPortraitLargePath;
            c.CharacterPortraitSmallPath = CharacterPortraitSmallPath;
            c.HairModel = HairModel;
            c.FacialHairModel = FacialHairModel;
            c.HeadModel = HeadModel;
            c.SkinOverride = SkinOverride;
            c.NudeModelOverride = NudeModelOverride;
            c.SkinPathOverride = SkinPathOverride;
            c.NudeAppearanceOverride = NudeAppearanceOverride;
            c.StartingLevel = StartingLevel;
            c.ActiveSkillSelection = ActiveSkillSelection;
            c.PassiveSkillSelection = PassiveSkillSelection;
            c.RacialBodyType = RacialBodyType;
            return c;
        }

        /// <summary>
        /// Reads CharacterStats, NPCAppearance and Portrait from the object and uses each of them
        /// without a null check, so all three must be present. CoreData is replaced by the value
        /// from GetCopyOfCoreData, which also changes everything the pass-through properties
        /// return.
        /// </summary>
        public void GetFrom(GameObject character)
        {
            CharacterStats stats = character.GetComponent<CharacterStats>();
            NPCAppearance appearance = character.GetComponent<NPCAppearance>();
            Portrait portrait = character.GetComponent<Portrait>();

            CoreData = stats.GetCopyOfCoreData();

            this.Name = IDisplayNameUtilities.GetName(stats);
            this.SkinColor = appearance.skinColor;
            this.SkinColor2 = appearance.skinColor2;
            this.HairColor = appearance.hairColor;
            this.HairColor2 = appearance.hairColor2;
            this.MinorColor = appearance.secondaryColor;
            this.MajorColor = appearance.primaryColor;
            this.EyeColor = appearance.eyeColor;
            this.CharacterPortraitSmallPath = portrait.TextureSmallPath;
            this.CharacterPortraitLargePath = portrait.TextureLargePath;

            this.HasFacialHair = appearance.hasFacialHair;
            // Each piece copies its override, model data and exact-name flag from the source. Its
            // bodyPiece is set to match the slot it is stored in, whatever the source holds.
            this.FacialHairAppearance.specialOverride = appearance.facialHairAppearance.specialOverride;
            this.FacialHairAppearance.bodyPiece = AppearancePieceType.FacialHair;
            this.FacialHairAppearance.modelVisualData = appearance.facialHairAppearance.modelVisualData;
            this.FacialHairAppearance.UseExactModelName = appearance.facialHairAppearance.UseExactModelName;

            this.HasHair = appearance.hasHair;
            this.HairAppearance.specialOverride = appearance.hairAppearance.specialOverride;
            this.HairAppearance.bodyPiece = AppearancePieceType.Hair;
            this.HairAppearance.modelVisualData = appearance.hairAppearance.modelVisualData;
            this.HairAppearance.UseExactModelName = appearance.hairAppearance.UseExactModelName;

            this.HasHead = appearance.hasHead;
            this.HeadAppearance.specialOverride = appearance.headAppearance.specialOverride;
            this.HeadAppearance.bodyPiece = AppearancePieceType.Head;
            this.HeadAppearance.modelVisualData = appearance.headAppearance.modelVisualData;
            this.HeadAppearance.UseExactModelName = appearance.headAppearance.UseExactModelName;

            this.SkinOverride = appearance.skinOverride;
            this.NudeModelOverride = appearance.nudeModelOverride;
            this.SkinPathOverride = appearance.skinPathOverride;
            this.NudeAppearanceOverride = appearance.nudeAppearanceOverride;
            this.StartingLevel = stats.Level;
            // Skill picks are not read from the character. They reset to Empty, so ApplyTo's
            // AddToSkill calls get Empty until the UI chooses skills again.
            this.ActiveSkillSelection = SkillGameData.Empty;
            this.PassiveSkillSelection = SkillGameData.Empty;
            this.EquippedGrimoire = Grimoire.Find(character);

            Dictionary<CharacterClassGameData, CharacterClassLevelData> allClassLevelData = CoreData.AllClassLevelData;

            int i = 0;

            // Sizes ClassSelections before the loop fills it, giving two slots to a multiclassed
            // character and one otherwise. Slots the loop does not reach keep whatever they held
            // before.
            this.IsMulticlassCharacter = IHasCharacterClassesUtility.IsMulticlassed(CoreData);
            // Fills slots in the dictionary's enumeration order. Keys that are null or empty are
            // skipped, and so are entries whose level data has no class. For example, with one
            // slot and two classed entries, the first entry fills slot 0 and the second logs an
            // error and ends the loop.
            foreach(KeyValuePair<CharacterClassGameData, CharacterClassLevelData> kvp in allClassLevelData)
            {
                if (DataObject.IsNullOrEmpty(kvp.Key))
                {
                    continue;
                }

                if (kvp.Value.HasClass())
                {
                    if (i >= ClassSelections.Length)
                    {
                        Debug.LogError("CharacterCreation: '" + character.name + "' has too many classes.");
                        break;
                    }
                    else
                    {
                        ClassSelections[i++] = kvp.Key;
                    }                        
                }
            }

            this.RacialBodyType = appearance.RacialBodyType;
            this.Personality = stats.PersonalityData;
            this.CanSpellShape = stats.StatusEffectManager.HasStatusEffectByType(StatusEffectType.SpellShaping);
        }

        /// <summary>
        /// The stats part below runs on every call, whatever the type. The type argument, together
        /// with the two bool flags, only decides which portrait, equipment, skeleton, tint and
        /// regeneration steps run. Attributes are written one by one by indexing BaseStats with
        /// each AttributeType.
        /// </summary>
        public void ApplyTo(UICharacterCreationManager.CharacterCreationType creationType, GameObject character, bool recreateSkeleton, bool reloadEquipment, bool addAbilities, UICharacterCreationElement.ValueType type)
        {
            CharacterStatsMutable stats = character.GetComponent<CharacterStatsMutable>();
            NPCAppearance appearance    = character.GetComponent<NPCAppearance>();
            Portrait portrait           = character.GetComponent<Portrait>();

            stats.SetName(Name);

            // Applies to: Race, Gender, SubRace
            stats.SetGender((Gender)this.Gender);
            stats.SetCharacterRace(this.Race);
            stats.SetCharacterSubrace(this.Subrace);

            // Applies to: Class
            stats.CopyClassLevelData(this.AllClassLevelData);

            // Applies to: Heritages
            stats.SetCulture(this.Culture);
            stats.SetBackground(this.Background);

            // Applies to: Personality
            stats.SetPersonality(this.Personality);

            // Applies To: Speaker
            stats.SetSpeaker(this.Speaker);

            // Applies to: BaseAttributes
            stats.SetAttributeValue(AttributeType.Dexterity, this.BaseStats[(int)AttributeType.Dexterity]);
            stats.SetAttributeValue(AttributeType.Constitution, this.BaseStats[(int)AttributeType.Constitution]);
            stats.SetAttributeValue(AttributeType.Intellect, this.BaseStats[(int)AttributeType.Intellect]);
            stats.SetAttributeValue(AttributeType.Might, this.BaseStats[(int)AttributeType.Might]);
            stats.SetAttributeValue(AttributeType.Perception, this.BaseStats[(int)AttributeType.Perception]);
            stats.SetAttributeValue(AttributeType.Resolve, this.BaseStats[(int)AttributeType.Resolve]);

            // Applies to: Skills
            stats.AddToSkill(this.ActiveSkillSelection, 1);
            stats.AddToSkill(this.PassiveSkillSelection, 1);

            // Adds the auto-granted abilities and then the user's picks, all with
            // AbilitySource.Progression.
            if (addAbilities)
            {
                List<UnlockableAbility> grantedAbilities = GetSelectedAndGrantedAbilities();
                foreach (UnlockableAbility ability in grantedAbilities)
                {
                    BaseProgressionTableGameData.AddAbilityToCharacter(ability, stats, AbilitySource.Progression);
                }
            }

            // Only the small portrait path is applied, and only when a Portrait component exists.
            if (type == UICharacterCreationElement.ValueType.Portrait || type == UICharacterCreationElement.ValueType.All)
            {
                if (portrait)
                {
                    portrait.SetTextures(this.CharacterPortraitSmallPath);
                }
            }

            // The skeleton is rebuilt when the caller forces it or when the change is to race,
            // body type or gender. This flag also triggers the equipment loads and Regenerate
            // further down.
            bool rebuildSkeleton =
                recreateSkeleton || 
                type == UICharacterCreationElement.ValueType.Race ||
                type == UICharacterCreationElement.ValueType.BodyType ||
                type == UICharacterCreationElement.ValueType.Gender
                ;

            // All appearance work below is skipped when the object has no NPCAppearance. The
            // personality step after this block still runs in that case.
            if (appearance != null)
            {
                appearance.RacialBodyType = this.RacialBodyType;

                appearance.skinColor = this.SkinColor;
                appearance.skinColor2 = this.SkinColor2;
                appearance.hairColor = this.HairColor;
                appearance.hairColor2 = this.HairColor2;
                appearance.primaryColor = this.MajorColor;
                appearance.secondaryColor = this.MinorColor;
                appearance.eyeColor = this.EyeColor;
                // Forces each appearance piece's bodyPiece to match its slot, as GetFrom does,
                // before any visual data is applied.
                appearance.facialHairAppearance.bodyPiece = AppearancePieceType.FacialHair;
                appearance.hairAppearance.bodyPiece = AppearancePieceType.Hair;
                appearance.headAppearance.bodyPiece = AppearancePieceType.Head;

                // get previously selected states
                if (creationType != UICharacterCreationManager.CharacterCreationType.LevelUp)
                {
                    appearance.SetVisualData(UICharacterCreationAppearanceSetter.AppearanceType.FacialHair, this.FacialHairModel);
                    appearance.SetVisualData(UICharacterCreationAppearanceSetter.AppearanceType.Hair, this.HairModel);
                    appearance.SetVisualData(UICharacterCreationAppearanceSetter.AppearanceType.Head, this.HeadModel);
                }

                appearance.skinOverride = this.SkinOverride;
                appearance.nudeModelOverride = this.NudeModelOverride;
                appearance.skinPathOverride = this.SkinPathOverride;
                appearance.nudeAppearanceOverride = this.NudeAppearanceOverride;

                // Equipment is loaded here, before any skeleton teardown and regeneration. The
                // same condition loads it again at the end of this block, after Regenerate and
                // BindComponents have run.
                if (ClassEquipmentSetData != null)
                {
                    if (reloadEquipment || rebuildSkeleton)
                    {
                        MirrorCharacterUtils.LoadEquipment(character, ClassEquipmentSetData);
                    }
                }

                // clear any Skeletons or the player's appearance could end up in a weird state
                if (rebuildSkeleton)
                {
                    // Removes the current skeleton and Animator through the immediate destroy
                    // helpers when a rebuild is needed. The skeleton object is renamed before it
                    // is destroyed.
                    Transform skelTransform = GameUtilities.FindSkeletonTransform(character);
                    if (skelTransform != null)
                    {
                        skelTransform.name = "old_skel";
                        ResourceManager.DestroyGameObjectImmediate(skelTransform.gameObject);
                    }

                    Animator existingAnimator = character.GetComponent<Animator>();
                    if (existingAnimator)
                    {
                        ResourceManager.DestroyComponentImmediate(existingAnimator);
                    }
                }

                // color changes are applied right away by running the tint coroutine to its end
                if (type == UICharacterCreationElement.ValueType.Color)
                {
                    var colorCoroutine = appearance.ApplyTints();
                    while (colorCoroutine.MoveNext()) { };
                }

                // Regenerates the model for a reload or rebuild, or for body part, race, subrace
                // or full changes. A pure colour change does not take this path.
                if (reloadEquipment || rebuildSkeleton || type == UICharacterCreationElement.ValueType.BodyPart ||
                    type == UICharacterCreationElement.ValueType.Race || type == UICharacterCreationElement.ValueType.Subrace || type == UICharacterCreationElement.ValueType.All)
                {
                    appearance.Regenerate();
                }

                // With UnscaledTime, Unity advances the paperdoll's Animator in real time whatever
                // the game's time scale is.
                if (Paperdoll.IsObjectPaperdoll(character))
                {
                    Animator anim = character.GetComponent<Animator>();
                    if (anim)
                    {
                        anim.updateMode = AnimatorUpdateMode.UnscaledTime;
                    }
                }

                // Binds the animation controller after any regeneration above, so it binds to the
                // components present at that point.
                AnimationController animationManager = character.GetComponent<AnimationController>();
                if (animationManager)
                {
                    animationManager.BindComponents();
                }

                if (reloadEquipment || rebuildSkeleton)
                {
                    if (ClassEquipmentSetData != null)
                    {
                        MirrorCharacterUtils.LoadEquipment(character, ClassEquipmentSetData);
                    }
                }
            }

            // Body type initialisation runs only for full or personality updates, and it runs
            // whether or not an NPCAppearance was found.
            if (type == UICharacterCreationElement.ValueType.All || type == UICharacterCreationElement.ValueType.Personality)
            {
                AnimationController controller = character.GetComponent<AnimationController>();
                if (controller)
                {
                    controller.InitBodyType();
                }
            }
        }

        public void SetDefaultAppearance()
        {
            // Uses the current subrace and the gender cast to the enum. An empty subrace falls
            // back as described in the overload.
            SetDefaultAppearance(Subrace, (Gender)Gender);
        }

        public void SetDefaultAppearance(SubraceGameData subrace, Gender gender)
        {
            if (DataObject.IsNullOrEmpty(subrace))
            {
                // With no subrace given, it falls back to the last subrace picked for the current
                // race.
                SetDefaultAppearance(UISingletonHudWindow<UICharacterCreationManager>.Instance.GetLastPickedSubraceForRace(Race), gender);
                return;
            }

            // When a configured default exists for this subrace and gender, all seven colours and
            // the three model paths are replaced. SkinColor2 takes the default's tattoo colour.
            CharacterCreationAppearanceStructure matchingAppearance = CharacterCreationSettingsGameData.Instance.GetMatchingDefaultAppearance(subrace, gender);
            if (matchingAppearance != null)
            {
                MajorColor      = ColorUtilities.Color(matchingAppearance.MajorColor);
                MinorColor      = ColorUtilities.Color(matchingAppearance.MinorColor);
                HairColor       = ColorUtilities.Color(matchingAppearance.HairColor);
                HairColor2      = ColorUtilities.Color(matchingAppearance.Hair2Color);
                SkinColor       = ColorUtilities.Color(matchingAppearance.SkinColor);
                SkinColor2      = ColorUtilities.Color(matchingAppearance.TattooColor);
                EyeColor        = ColorUtilities.Color(matchingAppearance.EyeColor);
                HeadModel       = matchingAppearance.HeadVisualDataPath;
                HairModel       = matchingAppearance.HairVisualDataPath;
                FacialHairModel = matchingAppearance.FacialHairVisualDataPath;
            }
            else
            {
                // With no configured default, only colours are randomised. Major and minor colours
                // and the model paths keep their current values.
                SkinColor  = UIColorPairSelector.GetRandomColor(CharacterColorType.Skin, subrace);
                SkinColor2 = UIColorPairSelector.GetRandomColor(CharacterColorType.Skin2, subrace);
                HairColor  = UIColorPairSelector.GetRandomColor(CharacterColorType.Hair, subrace);
                HairColor2 = UIColorPairSelector.GetRandomColor(CharacterColorType.Hair2, subrace);
                EyeColor   = UIColorPairSelector.GetRandomColor(CharacterColorType.Eye, subrace);
            }

            // Retints the active paperdoll character, not a character passed in, running the tint
            // coroutine to its end through ExecuteAll. It uses Paperdoll.ActivePaperdollCharacter
            // without a null check.
            NPCAppearance paperDollAppearance = Paperdoll.ActivePaperdollCharacter.GetComponent<NPCAppearance>();
            CoroutineUtils.ExecuteAll(paperDollAppearance.ApplyTints());
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds a folder path from CHARACTER_PATH, then the gender, then the race subfolder for
        /// RacialBodyType, then the piece name, each ending in a slash. Heads add the subrace head
        /// folder as one more level, giving CHARACTER_PATH + gender/race/Head/subrace/. Any type
        /// outside the three known ones uses the Hair piece.
        /// </summary>
        public string GetModelPath(UICharacterCreationAppearanceSetter.AppearanceType appearanceType)
        {
            AppearancePieceType piece = AppearancePieceType.Hair;
            switch (appearanceType)
            {
                case UICharacterCreationAppearanceSetter.AppearanceType.FacialHair:
                    piece = AppearancePieceType.FacialHair;
                    break;
                case UICharacterCreationAppearanceSetter.AppearanceType.Hair:
                    piece = AppearancePieceType.Hair;
                    break;
                case UICharacterCreationAppearanceSetter.AppearanceType.Head:
                    piece = AppearancePieceType.Head;
                    break;
            }

            if (appearanceType == UICharacterCreationAppearanceSetter.AppearanceType.Head)
            {
                return string.Format("{0}{1}/{2}/{3}/{4}/", AppearancePiece.CHARACTER_PATH, this.Gender.ToString(), NPCAppearance.GetRaceSubfolder(this.RacialBodyType), piece, NPCAppearance.GetHeadSubRaceFolder(this.Subrace.Type));
            }
            else
            {
                return string.Format("{0}{1}/{2}/{3}/", AppearancePiece.CHARACTER_PATH, this.Gender.ToString(), NPCAppearance.GetRaceSubfolder(this.RacialBodyType), piece);
            }
        }

        /// <summary>
        /// We use this to keep track of the abilities the user selected
        /// so if he or she changes something about the character in the
        /// character creator, we don't lose the selections.
        /// </summary>
        public List<UnlockableAbility> GetSelectedAndGrantedAbilities()
        {
            List<UnlockableAbility> result = new List<UnlockableAbility>();

            result.AddRange(this.AutoGrantedAbilities);
            result.AddRange(GetSelectedAbilities());

            return result;
        }

        /// <summary>
        /// Flattens every non-null selection state's SelectedAbilities into a new list, in state
        /// order.
        /// </summary>
        public List<UnlockableAbility> GetSelectedAbilities()
        {
            List<UnlockableAbility> result = new List<UnlockableAbility>();

            foreach (var current in AbilitySelectionStates)
            {
                if (current != null)
                {
                    foreach (UnlockableAbility ability in current.SelectedAbilities)
                        result.Add(ability);
                }
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Empty or null classes are refused. A class the character already has is always allowed,
        /// and any other class only while the class count is below MaxClasses. For example, with
        /// MaxClasses at 2 and one class held, a new class is allowed.
        /// </summary>
        public bool CanSelectClass(CharacterClassGameData characterClass)
        {
            if (DataObject.IsNullOrEmpty(characterClass))
            {
                return false;
            }

            return this.HasClass(characterClass) || this.GetClassCount() < CharacterProgressionGameData.Instance.MaxClasses;
        }

        /// <summary>
        /// An index past the end is ignored. The slot is set to null but the array keeps its size,
        /// so IsMulticlassCharacter does not change.
        /// </summary>
        public void DeselectClass(int index)
        {
            if (this.ClassSelections.Length <= index)
            {
                return;
            }

            CharacterClassGameData removed = this.ClassSelections[index];

            if (!DataObject.IsNullOrEmpty(removed))
            {
                this.ClassSelections[index] = null;
                // Lowers the class's level and strips its selection states and auto-granted
                // abilities, so no picks from the removed class remain.
                this.DecrementClassLevel(removed);
                RemoveAllAbilitiesByClass(removed);
            }

            // always remove the secondary class every time the primary class is removed
            if (index == 0 && this.ClassSelections.Length > 1)
            {
                removed = this.ClassSelections[1];

                if (!DataObject.IsNullOrEmpty(removed))
                {
                    this.ClassSelections[1] = null;
                    this.DecrementClassLevel(removed);
                    RemoveAllAbilitiesByClass(removed);
                }
            }
        }

        /// <summary>
        /// Removes only ability state tied to the class. It does not change class levels or
        /// ClassSelections.
        /// </summary>
        public void RemoveAllAbilitiesByClass(CharacterClassGameData characterClass)
        {
            AbilitySelectionStates.RemoveAll(x => x.CharacterClass == characterClass);
            AutoGrantedAbilities.RemoveAll(x => x.IsClassAbility(characterClass));
        }

        /// <summary>
        /// Sets CharacterLevel to endingLevel for the lookup and then restores it. This lets each
        /// progression table grant what a character of that level would get. For example, with the
        /// level at 3 and endingLevel 5, abilities are gathered at level 5 and the level goes back
        /// to 3. Only classes whose level data has a class and that have a progression table
        /// contribute.
        /// </summary>
        public void CalculateAutoGrantAbilities(int endingLevel)
        {
            AutoGrantedAbilities.Clear();
            int startingLevel = this.CoreData.CharacterLevel;
            this.CoreData.CharacterLevel = endingLevel;

            foreach (KeyValuePair<CharacterClassGameData, CharacterClassLevelData> classLevelData in AllClassLevelData)
            {
                if (classLevelData.Value.HasClass())
                {
                    ClassProgressionTableGameData progressionTable = ProgressionTableManagerGameData.Instance.GetClassProgressionTable(classLevelData.Key);
                    if (progressionTable != null)
                    {

                        CalculateAutoGrantAbilitiesFromTable(progressionTable);
                    }
                }
            }

            this.CoreData.CharacterLevel = startingLevel;
        }

        /// <summary>
        /// Does the same level swap as the overload above, but gathers from one given table. A null
        /// table leaves AutoGrantedAbilities empty.
        /// </summary>
        public void CalculateAutoGrantAbilities(CharacterProgressionTableGameData progressionTable, int endingLevel)
        {
            AutoGrantedAbilities.Clear();
            int startingLevel = CoreData.CharacterLevel;
            CoreData.CharacterLevel = endingLevel;

            if (progressionTable != null)
            {
                CalculateAutoGrantAbilitiesFromTable(progressionTable);
            }

            CoreData.CharacterLevel = startingLevel;
        }

        /// <summary>
        /// Matches on the ID of each entry's AddAbility and not on the UnlockableAbility reference,
        /// so two different unlock entries for the same ability count as a match.
        /// </summary>
        public bool HasAutoGrantedAbility(UnlockableAbility ability)
        {
            foreach (var auto in AutoGrantedAbilities)
            {
                if (ability.AddAbility.ID.Equals(auto.AddAbility.ID))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Appends to AutoGrantedAbilities rather than replacing it. Callers clear the list first,
        /// and the level-up loop above relies on this to build up abilities from several tables.
        /// </summary>
        private void CalculateAutoGrantAbilitiesFromTable(BaseProgressionTableGameData progressionTable)
        {
            progressionTable.GetAbilities(AutoGrantedAbilities, CoreData,
                BaseProgressionTableGameData.AllCategoryFlags,
                BaseProgressionTableGameData.DefaultAutoGrantFilterFlags);
        }
        #region IDisplayName Members

        /// <summary>
        /// The gender argument is ignored, and the typed name is returned as it is.
        /// </summary>
        public string GetName(Gender gender)
        {
            return this.Name;
        }
        #endregion
    }
}
