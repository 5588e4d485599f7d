/*
 * Declares an interface for a cheat value-entry view model, with no members.
 */
namespace FullMetalMonsters.Meta.Ui
{
    public interface ICheatEnterValueViewModel
    {
    }
}
