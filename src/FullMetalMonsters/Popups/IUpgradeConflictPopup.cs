/*
 * A popup given the instance under upgrade and a newly upgradable one; returns a promise.
 */
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using RSG;

namespace FullMetalMonsters.Popups
{
    public interface IUpgradeConflictPopup
    {
        IPromise Show(EntityInstance duringUpgrade, EntityInstance newUpgradable, MetaUIViewModel metaUi);
    }
}
