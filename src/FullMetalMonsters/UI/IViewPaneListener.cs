/*
 * Told when a drag on the view pane begins and ends.
 */
namespace FullMetalMonsters.UI
{
    public interface IViewPaneListener
    {
        void OnBeginDrag();
        void OnEndDrag();
    }
}
