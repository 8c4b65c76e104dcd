/// <summary>
/// Shared audio-layer value types: enums with explicitly fixed integer values, plus a message
/// struct that bundles a callback type, the sending Unity GameObject and an untyped payload.
/// AkMemPoolAttributes packs two fields into one integer: allocation kind in the low two bits
/// (masked by AkAllocMask = 3) and block mode in bit 8 (masked by AkBlockMgmtMask). AkMeteringFlags
/// uses distinct bits so that several meters can be OR-ed into one value. Because every value is
/// written out, reordering members leaves the numbers unchanged.
/// </summary>
public enum AkConnectionType : int
{
    ConnectionType_Direct = 0,
    ConnectionType_GameDefSend = 1,
    ConnectionType_UserDefSend = 2,
    ConnectionType_CrossDeviceSend = 4,
}

public struct AkEventCallbackMsg
{
    public AkCallbackType type;
    public UnityEngine.GameObject sender;
    /// <summary>
    /// Declared as object, so a reader must cast it, and a value type stored here is boxed.
    /// </summary>
    public object info;
}

public enum AkGroupType : int
{
    AkGroupType_Switch = 0,
    AkGroupType_State = 1,
}

public enum AkMemPoolAttributes : int
{
    AkNoAlloc = 0,
    AkMalloc = 1,
    AkVirtualAlloc = 2,
    AkAllocMask = 3,
    AkFixedSizeBlocksMode = 8,
    /// <summary>
    /// This shares the value 8 with AkFixedSizeBlocksMode, so converting 8 back to a name can yield
    /// either member.
    /// </summary>
    AkBlockMgmtMask = 8,
}

public enum AkMeteringFlags : int
{
    AK_NoMetering = 0,
    AK_EnableBusMeter_Peak = 1,
    AK_EnableBusMeter_TruePeak = 2,
    AK_EnableBusMeter_RMS = 4,
    AK_EnableBusMeter_KPower = 16,
}

public enum AkNodeType : int
{
    AkNodeType_Default = 0,
    AkNodeType_Bus = 1,
}

public enum AkPannerType : int
{
    Ak2D = 0,
    Ak3D = 1,
}

public enum AkPanningRule : int
{
    AkPanningRule_Speakers = 0,
    AkPanningRule_Headphones = 1,
}

public enum AkPositionSourceType : int
{
    AkUserDef = 0,
    AkGameDef = 1,
}

public enum AkSoundQuality : int
{
    AkSoundQuality_High = 0,
    AkSoundQuality_Low = 1,
}

public enum DynamicSequenceType : int
{
    DynamicSequenceType_SampleAccurate = 0,
    DynamicSequenceType_NormalTransition = 1,
}

public enum ErrorLevel : int
{
    ErrorLevel_Message = 1,
    ErrorLevel_Error = 2,
    ErrorLevel_All = 3,
}

public enum MultiPositionType : int
{
    MultiPositionType_SingleSource = 0,
    MultiPositionType_MultiSources = 1,
    MultiPositionType_MultiDirections = 2,
}

public enum MultiPositionTypeLabel : int
{
    Simple_Mode = 0,
    Large_Mode = 1,
    MultiPosition_Mode = 2,
}

public enum PreparationType : int
{
    Preparation_Load = 0,
    Preparation_Unload = 1,
    Preparation_LoadAndDecode = 2,
}

public enum RTPCValue_type : int
{
    RTPCValue_Default = 0,
    RTPCValue_Global = 1,
    RTPCValue_GameObject = 2,
    RTPCValue_PlayingID = 3,
    RTPCValue_Unavailable = 4,
}
