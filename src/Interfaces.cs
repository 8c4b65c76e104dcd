/// <summary>
/// Small single-purpose contracts: a 2D position for clustering, gender-aware names and stat-check
/// names, sprite icons, copyable music state, save-game metadata, waypoints, and margins shaped
/// from a baseline. ISaveGameMetadata is the largest. It has a settable timestamp, file name,
/// session ID, scene title ID and player name, a read-only game-time playtime, and checks for auto
/// and quick saves. IDynamicMusicState returns a copy of itself as the same interface type.
/// </summary>
public interface IClusterable
{
    UnityEngine.Vector2 GetPosition();
}

public interface IDisplayName
{
    string GetName(Game.GameData.Gender gender);
}

public interface IDynamicMusicState
{
    IDynamicMusicState CreateCopy();
}

public interface IGender
{
    Game.GameData.Gender Gender { get; }
}

public interface IIcon
{
    Game.SpriteKey GetSpriteIcon();
}

public interface ISaveGameMetadata
{
    System.DateTime RealTimestamp { get; set; }

    Game.GameTimeInterval GametimePlaytime { get; }

    string FileName { get; set; }

    System.Guid SessionID { get; set; }

    int SceneTitleID { get; set; }

    string PlayerName { get; set; }

    bool IsAutoSave();

    bool IsQuickSave();
}

public interface IStatCheckDisplayName
{
    string GetNameForStatCheck(Game.GameData.Gender gender);
}

public interface IStatCheckIcon
{
    Game.SpriteKey GetSpriteIconForStatCheck();
}

public interface IWaypoint
{
    Waypoint GetWaypoint();

    bool IsPartiallyOccupied();

    float TownieScheduleWeight { get; }

    bool UseForWeatherCover { get; }
}

public interface MarginShaper
{
    UnityEngine.Vector2 GetShapedMargins(float baseline);
}
