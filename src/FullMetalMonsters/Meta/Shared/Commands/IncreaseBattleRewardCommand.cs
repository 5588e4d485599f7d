/*
 * Carries a battle id; Apply leaves the profile unchanged.
 */
namespace FullMetalMonsters.Meta.Shared.Commands
{
    public class IncreaseBattleRewardCommand: BaseProfileCommand
    {
        public string BattleId;
        public override void Apply(ExecutionContext context)
        {
        }
    }
}
