/// <summary>
/// Character and ship enums, plus a struct pairing a status effect instance with a float value.
/// AmbientAnimation numbers run contiguously from None at 0 to Singing at 46. CharacterColorType
/// puts None at 0 and the second skin and hair slots at 5 and 6. ShipColorType has no None member
/// and starts at SailsMajor = 0, so an unassigned ShipColorType field reads as SailsMajor.
/// Appending members at the end keeps existing numbers stable.
/// </summary>
public enum AmbientAnimation : int
{
    None = 0,
    Talk = 1,
    SmokingStanding = 2,
    SmokingSitting = 3,
    FanningSitting = 4,
    Warm_Hands = 5,
    Stoke_Fire = 6,
    Sit = 7,
    Leaning = 8,
    StandingHandOnHip = 9,
    Drinking_Standing = 10,
    Drinking_Sitting = 11,
    Talk_02 = 12,
    Talk_03 = 13,
    Throne_Sitting = 14,
    Throne_Getup = 15,
    Riot = 16,
    UseItem = 17,
    SittingInjured = 18,
    Guard2h = 19,
    Hammering = 20,
    Fanning_Balcony01 = 21,
    Fanning_Balcony02 = 22,
    Use_Item_Crouch = 23,
    Sit_Back = 24,
    Drunk_Stand = 25,
    Sexy_Dance = 26,
    Casting_Loop = 27,
    Sleeping = 28,
    Leaning_Right = 29,
    Reading_Standing = 30,
    Practice_Sword = 31,
    Practice_Bow = 32,
    Cold = 33,
    Knife_Throwing = 34,
    Bucket_Fill = 35,
    Bucket_Throw = 36,
    Blacksmithing = 37,
    Fishing = 38,
    Gambling_Dice = 39,
    Waiting = 40,
    Sweeping = 41,
    Pike_Combat_Idle = 42,
    Come_Over = 43,
    Meditating = 44,
    Kneeling = 45,
    Singing = 46,
}

public enum CharacterColorType : int
{
    None = 0,
    Skin = 1,
    Hair = 2,
    Major = 3,
    Minor = 4,
    Skin2 = 5,
    Hair2 = 6,
    Eye = 7,
}

public enum ShipColorType : int
{
    SailsMajor = 0,
    SailsMinor = 1,
    Hull = 2,
    ShipName = 3,
}

public struct StackingStatusEffectData
{
    public Game.StatusEffectInstance StatusEffect;
    public float Value;
}
