/*
 * A cheats window type that adds nothing to CheatsWindow.
 */
namespace FullMetalMonsters.UI
{
    public class AnalyticsWindow : CheatsWindow
    {
    }
}
