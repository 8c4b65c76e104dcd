/*
 * Contracts for game systems: ability ownership, tooltip and inspect text, accuracy calculation,
 * item containers, keyword sources, level scaling, ship crew slots and status effects.
 * Status-effect interfaces build on IStatusEffectContextSource, and several take a caller-supplied
 * list to fill, so callers can reuse one buffer across calls. IStatusEffectOrigin combines
 * keywords, unique ID, display name and icon with origin lookup and clear notification.
 */
using System.Collections;
using System.Collections.Generic;

namespace Game
{
    public interface IAbilityOwner
    {
        /// <summary>
        /// Creates and returns the ability built from the given data, recording where it came from.
        /// </summary>
        GenericAbility AddAbility(Game.GameData.GenericAbilityGameData abilityData, Game.GameData.AbilitySource source);

        /// <summary>
        /// The bool result reports whether removal took place.
        /// </summary>
        bool RemoveAbility(Game.GameData.GenericAbilityGameData ability);

        /// <summary>
        /// T is constrained to GenericAbility, so only ability types can be looked up.
        /// </summary>
        T FindAbilityByType<T>() where T : GenericAbility;

        void TrackLevel1Ability(GenericAbility ability);
    }

    public interface IAbilityTooltipContent : IDisplayName, IIcon
    {
        string GetTooltipContent(UnityEngine.GameObject owner, bool advancedMode);
    }

    /// <summary>
    /// Listing IDisplayName and IIcon again adds nothing, since IAbilityTooltipContent already
    /// inherits them.
    /// </summary>
    public interface IAbilityTooltipContentWithChildren : IAbilityTooltipContent, IDisplayName, IIcon
    {
        IEnumerable<IAbilityTooltipContent> GetTooltipChildren();
    }

    public interface IAdvancedModeContent
    {
        bool HasAdvancedContent { get; }
    }

    public interface IAttacker
    {
        /// <summary>
        /// Returns an integer accuracy against the enemy; the breakdown parameter is optional and
        /// defaults to null.
        /// </summary>
        int CalculateAccuracy(AttackBase attack, UnityEngine.GameObject enemy, StatBreakdown breakdown = null);

        /// <summary>
        /// Same as the other overload but also takes a StatusEffectContext.
        /// </summary>
        int CalculateAccuracy(StatusEffectContext context, AttackBase attack, UnityEngine.GameObject enemy, StatBreakdown breakdown = null);
    }

    public interface ICanBeDetected
    {
        void OnDetection();
    }

    public interface ICraftingWindow
    {
        Onyx.OnyxEvent OnRecipeCrafted { get; }
    }

    public interface IGameDataInstance
    {
        Onyx.GameDataObject GetGameData();
    }

    public interface IGameDataSelectionListener
    {
        void OnGameDataReferenceSelected();
    }

    public interface IHasCharacterClasses
    {
        Dictionary<Game.GameData.CharacterClassGameData, CharacterClassLevelData> GetAllClassLevelData();
    }

    public interface IHasGlossaryEntry
    {
        Game.GameData.GlossaryEntryGameData GetGlossaryEntry();
    }

    /// <summary>
    /// T is covariant, so an implementation for a derived type can be used where a base type is
    /// expected.
    /// </summary>
    public interface IHasStatusEffectOrigin<out T>
    {
        T GetOriginOfType();
    }

    public interface IInspectable : IDisplayName, IIcon
    {
        string GetStatBlock(UnityEngine.GameObject owner);

        string GetTypeBlock();

        string GetFlavorText();

        StringEffects GetStatBlockEffects(StringEffects stringEffects, UnityEngine.GameObject owner);

        InspectWindowType GetInspectWindowType();
    }

    public interface IInspectableWithShort : IInspectable, IDisplayName, IIcon
    {
        string GetShortDescription();
    }

    /// <summary>
    /// Items are enumerable through both the generic and non-generic interfaces.
    /// </summary>
    public interface IItemContainer : IEnumerable<Item>, IEnumerable
    {
        UnityEngine.GameObject GetGameObject();

        void DestroyItem(Item item);

        /// <summary>
        /// Returns an Item after swapping currentItem for newItem.
        /// </summary>
        Item ReplaceItem(Item currentItem, Item newItem);
    }

    public interface IKeywordSource
    {
        bool HasKeyword(Game.GameData.KeywordGameData keyword);

        IEnumerable<Game.GameData.KeywordGameData> GetKeywords();
    }

    public interface ILevelScalingData
    {
        int LevelIncrement { get; }

        int MaxLevel { get; }

        int BaseLevel { get; }

        bool IsEmpty { get; }
    }

    public interface ISelectionCircle
    {
        float Radius { get; }
    }

    public interface IShipAssignTarget
    {
        /// <summary>
        /// The slot count depends on the ShipState passed in.
        /// </summary>
        int GetMaxSlots(ShipState state);

        bool IsRealSlot { get; }

        /// <summary>
        /// Sorts the list passed in, so the caller's list is reordered.
        /// </summary>
        void SortCrew(List<ShipCrewMember> crewMembers);
    }

    public interface IStatusEffectContextChildSource : IStatusEffectContextSource
    {
        /// <summary>
        /// Takes a buffer of sources and returns an IList of child sources.
        /// </summary>
        IList<IStatusEffectContextSource> GetChildStatusEffectSources(IList<IStatusEffectContextSource> buffer);
    }

    public interface IStatusEffectContextDataSource : IStatusEffectContextSource, IDisplayName
    {
        /// <summary>
        /// Appends into the caller's list instead of returning a new one.
        /// </summary>
        void GetContextStatusEffectData(List<Game.GameData.StatusEffectGameData> buffer);
    }

    public interface IStatusEffectContextInstanceSource : IStatusEffectContextSource
    {
        void GetContextStatusEffects(List<StatusEffectInstance> buffer);
    }

    public interface IStatusEffectDisplayCommon
    {
        bool GetShowInUI(StatusEffectFormatMode mode, bool advancedMode);

        float BaseDuration { get; }

        float GetDurationLeft(IStatusEffectOrigin origin, IStatusEffectTarget target);

        float GetTotalDuration(IStatusEffectOrigin origin, IStatusEffectTarget target);

        Game.GameData.StatusEffectDurationType DurationType { get; }

        string GetDisplayString(StatusEffectFormatProvider formatProvider);

        Game.GameData.StatusEffectGameData GameData { get; }

        /// <summary>
        /// shapeAdjust defaults to 1f and breakdown to null; empowered is passed through to the
        /// calculation.
        /// </summary>
        AdjustedValue CalculateValue(IStatusEffectOrigin origin, IStatusEffectTarget target, bool empowered, float shapeAdjust = 1f, StatBreakdown breakdown = null);

        float ExtraValue { get; }
    }

    /// <summary>
    /// Combines keywords, a unique ID, name and icon with lookups for the origin, its owning
    /// GameObject and a duration override.
    /// </summary>
    public interface IStatusEffectOrigin : IKeywordSource, Onyx.IUniqueID, IStatusEffectOriginLite, IDisplayName, IIcon
    {
        IStatusEffectOrigin GetOrigin();

        UnityEngine.GameObject GetStatusEffectOriginGameObjectOwner();

        float GetStatusEffectDurationOverride();

        void OnEffectClear(StatusEffectInstance statusEffect);

        bool HasAdditionalStatusEffectKeyword(Game.GameData.KeywordGameData keyword);

        IEnumerable<Game.GameData.KeywordGameData> GetAdditionalStatusEffectKeywords();
    }
}
