/*
 * Cheat command that passes CurrencyId and Count straight to PlayerProfileUtils.AddCurrency on the
 * profile.
 */
namespace FullMetalMonsters.Meta.Shared.Commands
{
    internal class CheatAddCurrency : BaseProfileCommand
    {
        public string CurrencyId;
        public int Count;

        public override void Apply(ExecutionContext context)
        {
            PlayerProfileUtils.AddCurrency(context.Profile, CurrencyId, Count);
        }
    }
}
