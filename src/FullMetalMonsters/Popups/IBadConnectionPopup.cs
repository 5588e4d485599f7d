/*
 * A popup whose visibility is read and set through IsVisible.
 */
namespace FullMetalMonsters.Popups
{
    public interface IBadConnectionPopup
    {
        bool IsVisible
        {
            get;
            set;
        }
    }
}
