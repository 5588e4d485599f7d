/*
 * Profile-changing actions, each returned as a promise: change and check the nickname, buy a pilot
 * or an item, get the next level, equip a weapon, upgrade or skip an upgrade, increase a battle
 * reward, and boost an upgrade. Several of them take a screen string, and BuyItem passes slotIndex
 * -1 unless a slot is given.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;
using RSG;
using Zenject;

namespace FullMetalMonsters.Meta.Shared
{
    public interface IProfileEditor
    {
        IPromise ChangeNickname(string newNickname);
        IPromise<CheckNicknameResponse.Types.Error> CheckNickname(string newNickname);
        IPromise BuyPilot(string screen);
        IPromise GetNextLevel(string screen);
        IPromise EquipWeapon(DinoInstance dino, int slotIndex, WeaponInstance weapon);
        IPromise BuyItem(EntityWithPrice entityWithPrice, string hostUid, string screen, int slotIndex = -1);
        IPromise Upgrade(EntityInstance instance, bool instant, string screen);
        IPromise SkipUpgrade(EntityInstance instance, string screen);

        IPromise IncreaseBattleReward(string battleId);

        IPromise UpgradeBoost(EntityInstance entityInstance);
    }
}
