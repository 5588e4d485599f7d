/// <summary>
/// Three position modes, numbered 0 to 2: emitter, emitter with automation, listener with
/// automation.
/// </summary>
public enum Ak3DPositionType
{
    AK_3DPositionType_Emitter = 0,
    AK_3DPositionType_EmitterWithAutomation = 1,
    AK_3DPositionType_ListenerWithAutomation = 2
}
