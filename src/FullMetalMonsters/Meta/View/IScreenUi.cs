/*
 * A UI screen with an id, flags for showing the dino and for battle availability, a visibility
 * flag, and Show and Hide.
 */
using RSG;

namespace FullMetalMonsters.Meta.View
{
    public interface IScreenUi
    {
        PredefinedConstants.ScreenId ScreenId { get; }
        bool ShowDino { get; }
        bool IsBattleAvailable { get; }
        bool IsVisible { get; }
        void Show();
        void Hide();
    }
}
