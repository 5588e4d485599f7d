/*
 * Carries an item id; Apply leaves the profile unchanged.
 */
namespace FullMetalMonsters.Meta.Shared.Commands
{
    public class UpgradeBoostCommand: BaseProfileCommand
    {
        public string ItemId;
        public override void Apply(ExecutionContext context)
        {
        }
    }
}
