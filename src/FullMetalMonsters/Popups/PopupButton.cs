/*
 * The buttons a popup can offer and report as pressed.
 */
namespace FullMetalMonsters.Popups
{
    public enum PopupButton
    {
        Ok,
        Cancel,
        Close
    }
}
