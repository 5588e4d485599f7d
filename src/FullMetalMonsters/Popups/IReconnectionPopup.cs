/*
 * A reconnection popup whose visibility the caller sets and reads.
 */
namespace FullMetalMonsters.Popups
{
    public interface IReconnectionPopup
    {
        bool IsVisible { get; set; }
    }
}
