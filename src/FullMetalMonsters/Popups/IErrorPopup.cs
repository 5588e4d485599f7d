/*
 * A general popup with an additional settable Text.
 */
namespace FullMetalMonsters.Popups
{
    public interface IErrorPopup : IGeneralPopup
    {
        string Text { get; set; }
    }
}
