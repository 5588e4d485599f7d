/*
 * Cheat grant of a store item: the store entry's ItemId is resolved to the underlying entity,
 * which is added to the profile, keeping the returned index and uid.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    internal class CheatAddItem : BaseProfileCommand
    {
        public string ItemId;
        int ItemIndex = -1;
        string ItemUid;

        public override void Apply(ExecutionContext context)
        {
            var itemData = context.Config.Get<StoreItemConfigData>(ItemId);
            var item = context.Config.Get<EntityWithId>(itemData.ItemId);
            ItemIndex = PlayerProfileUtils.AddItem(context.Profile, item, ref ItemUid);
        }
    }
}
