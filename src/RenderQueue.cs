/// <summary>
/// Render queue numbers and water quality levels. ShaderDefault is -1; OParent to OParentMax spans
/// 2013 to 2449, just below AlphaTest. Overlay and InGameUI both equal 4000, so converting 4000
/// back to a name can give either. WaterQuality lists High first but Low is 0, so an unassigned
/// value reads as Low.
/// </summary>
public enum RenderQueue : int
{
    ShaderDefault = -1,
    Background = 1000,
    StreamTile = 1900,
    StreamGeo = 1920,
    StreamProjector = 1945,
    Geometry = 2000,
    UnderOcean = 2001,
    Ocean = 2010,
    HairTransparent = 2011,
    LitParticleDefault = 2012,
    OParent = 2013,
    OParentMax = 2449,
    AlphaTest = 2450,
    Transparent = 3000,
    Overlay = 4000,
    InGameUI = 4000,
}

public enum WaterQuality : int
{
    High = 2,
    Medium = 1,
    Low = 0,
}
