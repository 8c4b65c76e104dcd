/*
 * Game-wide enums for supplies, asset bundle hints, audio fading, camping and equip failures,
 * icons, detection, fog volumes and HUD visibility. Several end in a Count member that equals the
 * number of members before it, so they can size arrays or bound loops. Those marked Flags use
 * separate bits that combine with OR.
 */
namespace Game
{
    public enum AbstractedShipSupplyType : int
    {
        Supply = 0,
        Food = 1,
        Drink = 2,
        Morale = 3,
        Wages = 4,
        /// <summary>
        /// Count is 5, one past Wages, so it can size a per-supply array.
        /// </summary>
        Count = 5,
    }

    public enum AssetBundleHint : int
    {
        Unknown = 0,
        Abilities = 1,
        Animation = 2,
        Audio = 3,
        Cameras = 4,
        CharacterHD = 5,
        Characters = 6,
        GlobalPrefabs = 7,
        GUI = 8,
        Items = 9,
        Lists = 10,
        Materials = 11,
        Movies = 12,
        ProgressionTables = 13,
        Projectiles = 14,
        Shaders = 15,
        Ships = 16,
        VFX = 17,
        WeaponHD = 18,
        CharacterHeadAndSkinHD = 19,
        Count = 20,
    }

    [System.Flags]
    public enum AudioFadeMode : int
    {
        None = 0,
        Fx = 1,
        Music = 2,
        /// <summary>
        /// Equals Fx | Music, so testing either bit on this value succeeds.
        /// </summary>
        MusicAndFx = 3,
    }

    public enum BestiaryCertainty : int
    {
        Unknown = 0,
        Estimated = 1,
        Exact = 2,
    }

    public enum CameraType : int
    {
        LevelCamera = 0,
        WorldMapCamera = 1,
    }

    public enum CannonNotReadyReason : int
    {
        None = 0,
        OutOfArc = 1,
        Reloading = 2,
        InsufficientAmmo = 3,
        NoCannoneer = 4,
        NoCannon = 5,
    }

    [System.Flags]
    public enum CannotCampReason : int
    {
        /// <summary>
        /// There is no zero member, so a value of 0 means no reason bit is set; each reason is its
        /// own bit from 1 to 128 and can be OR-ed with others.
        /// </summary>
        InCombat = 1,
        NoSupplies = 2,
        NoCampMap = 4,
        NoCampCurrentlyMap = 8,
        PartyNotGathered = 16,
        PartyCanSeeEnemy = 32,
        Error = 64,
        NotEnoughCrew = 128,
    }

    public enum CannotEquipReason : int
    {
        None = 0,
        Other = 1,
        EquipmentLocked = 2,
        ClassMismatch = 3,
        SoulboundToOther = 4,
        RestrictedToPlayer = 5,
    }

    public enum ChallengeMode : int
    {
        TrialOfIron = 0,
        Expert = 1,
    }

    public enum ColliderIconType : int
    {
        None = 0,
        TransitionDoor = 1,
        TransitionCave = 2,
        TransitionStairs = 3,
        TransitionWorldMap = 4,
        TransitionBoat = 5,
        Examine = 6,
        Memorial = 7,
        Ladder = 8,
        TransitionArrowUp = 9,
        TransitionArrowDown = 10,
        Portal = 11,
    }

    public enum ConsoleState : int
    {
        Combat = 0,
        Dialogue = 1,
        /// <summary>
        /// Count sits between members: DialogueBig and Both come after it, so a loop from 0 to
        /// Count covers only Combat and Dialogue.
        /// </summary>
        Count = 2,
        DialogueBig = 3,
        Both = 4,
    }

    public enum DailyResourceType : int
    {
        Food = 0,
        Drink = 1,
        Wages = 2,
        Repair = 3,
        Count = 4,
    }

    public enum DebugMode : int
    {
        Off = 0,
        FogVolumeDensity = 1,
        SceneDepth = 2,
        OpticalDepth = 3,
        HenyeyGreenstein = 4,
        Shlick = 5,
        PosToUV = 6,
        PosToUVDiff = 7,
        UV = 8,
        InsideVolume = 9,
        Curl = 10,
        Random = 11,
        TemporalSampleMask = 12,
        ShadowMapUV = 13,
    }

    public enum DetectionType : int
    {
        None = 0,
        Vision = 1,
        Hearing = 2,
        Count = 3,
    }

    public enum EmergeTrigger : int
    {
        NoEmerge = 0,
        OnSpawn = 1,
        OnEncounterCombatStart = 2,
        ScriptOnly = 3,
        OnEncounterPerception = 4,
        OnEncounterWave = 5,
    }

    [System.Flags]
    public enum EquipFlags : int
    {
        None = 0,
        Forced = 1,
        /// <summary>
        /// Forced and EnforceRecoveryPenalty are separate bits, so both can be set at once (value
        /// 3).
        /// </summary>
        EnforceRecoveryPenalty = 2,
    }

    public enum FogVolumeType : int
    {
        Box = 0,
        Sphere = 1,
        CustomConvexMesh = 2,
    }

    [System.Flags]
    public enum GlossaryReplaceFlags : int
    {
        /// <summary>
        /// UseCache and FirstOnly are separate bits; combining both gives 3.
        /// </summary>
        UseCache = 1,
        FirstOnly = 2,
    }

    public enum HUDVisibleFlags : int
    {
        /// <summary>
        /// Not marked Flags, and the values are consecutive from 0, so they serve as indices or bit
        /// positions rather than OR-able masks; Count is 9.
        /// </summary>
        Hud = 0,
        Tooltips = 1,
        InGameUI = 2,
        Navigation = 3,
        UserActivatedUIWindows = 4,
        PauseUI = 5,
        Cursor = 6,
        Debug = 7,
        WorldMapHud = 8,
        Count = 9,
    }
}
