/// <summary>
/// Three spatialization levels, numbered 0 to 2, from none up to position and orientation.
/// </summary>
public enum Ak3DSpatializationMode
{
    AK_SpatializationMode_None = 0,
    AK_SpatializationMode_PositionOnly = 1,
    AK_SpatializationMode_PositionAndOrientation = 2
}
