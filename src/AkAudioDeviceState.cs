/// <summary>
/// Device state bit flags; All (15) is the OR of flags 1, 2, 4 and 8.
/// </summary>
public enum AkAudioDeviceState
{
    AkDeviceState_Active = 1,
    AkDeviceState_Disabled = 2,
    AkDeviceState_NotPresent = 4,
    AkDeviceState_Unplugged = 8,
    AkDeviceState_All = 15
}
