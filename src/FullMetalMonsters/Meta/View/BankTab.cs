/*
 * Bank screen tabs, with UnKnown as the zero default.
 */
namespace FullMetalMonsters.Meta.View
{
    public enum BankTab
    {
        UnKnown,
        Offers,
        Soft,
        Hard
    }
}
