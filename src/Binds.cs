/// <summary>
/// Keyboard actions. The four movement binds come first, in the order the virtual keyboard
/// joystick reads them; every bind from Primary on is a button.
/// </summary>
public enum Binds
{
    Forward,
    Backward,
    Left,
    Right,
    Primary,
    Secondary,
    Ability,
    ControlType
}
