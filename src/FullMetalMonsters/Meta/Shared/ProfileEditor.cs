/*
 * Turns player actions and cheats into profile commands and runs them through the command queue.
 * Every public method goes through PrepareCommand, which creates the command from the factory,
 * fills its fields through a callback, logs it, pushes it and returns the queue's promise. A
 * successful push raises OnCommandStarted and then runs the method's own continuation, which shows
 * notifications or sends analytics. Some methods first check the local profile and return a
 * rejected promise without queuing anything.
 */
using System;
using System.Linq;
using Facebook.Unity;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared.Commands;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Popups;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Meta.Shared
{
    public class ProfileEditor : IProfileEditor, ICheatProfileEditor
    {
        private readonly ICommandsQueue _commandsQueue;
        private readonly IProfileProvider _profileProvider;
        private readonly ConfigService _config;
        private readonly AnalyticsDataProvider _analytics;
        private readonly GameNotifications.INotificationService _notificationService;
        private readonly Popups.IGeneralPopupService _popupsService;
        private readonly ICommandsFactory _commandsFactory;

        /// <summary>
        /// Raised with the command once the queue resolves the push, before the calling method's
        /// continuation runs; failed pushes do not raise it.
        /// </summary>
        public event Action<BaseProfileCommand> OnCommandStarted;
        
        public ProfileEditor(ICommandsQueue commandsQueue, IProfileProvider profileProvider, ConfigService config,
            AnalyticsDataProvider analytics, GameNotifications.INotificationService notificationService,
            Popups.IGeneralPopupService popupsService, ICommandsFactory commandsFactory)
        {
            _analytics = analytics;
            _notificationService = notificationService;
            _popupsService = popupsService;
            _commandsFactory = commandsFactory;
            _commandsQueue = commandsQueue;
            _profileProvider = profileProvider;
            _config = config;
        }

        /// <summary>
        /// All fields must be set inside init, because the command is logged with its JSON and
        /// pushed as soon as init returns.
        /// </summary>
        private IPromise PrepareCommand<T> (Action<T> init) where T : BaseProfileCommand
        {
            NamedLogger.Log("ProfileEditor", "PrepareCommand " + typeof(T).Name);
            
            var command = _commandsFactory.Create<T>();
            NamedLogger.Log("ProfileEditor", "InitCommand " + typeof(T).Name);
            init(command);
            NamedLogger.Log("ProfileEditor", $"PushCommand {command}");
            return _commandsQueue.PushCommand(command)
                .Then(() => Utils.SafeInvoke<BaseProfileCommand>(OnCommandStarted, command), e =>
                {
                    // A gRPC Unavailable or DeadlineExceeded inside an AggregateException shows
                    // the connection error popup and rethrows the aggregate at the first match,
                    // without reaching the error log below.
                    if (e is AggregateException ae)
                        foreach (var innerE in ae.InnerExceptions)
                        {
                            if(innerE is Grpc.Core.RpcException rpcE)
                            {
                                switch (rpcE.StatusCode)
                                {
                                    case Grpc.Core.StatusCode.Unavailable:
                                    case Grpc.Core.StatusCode.DeadlineExceeded:
                                        _popupsService.ShowConnectionErrorPopup();
                                        throw ae;
                                }
                            }
                        }
                    
                    // Every other failure is logged together with the command and rethrown, so
                    // callers still get a rejected promise.
                    NamedLogger.Error("ProfileEditor", 
                        e, 
                        $"When executing {command} receive error {e}");
                    throw e;
                });
        }
#region Player actions

        public IPromise IncreaseBattleReward(string battleId)
        {
            return PrepareCommand<IncreaseBattleRewardCommand>(command => command.BattleId = battleId);
        }

        public IPromise UpgradeBoost(EntityInstance entityInstance)
        {
            // The command names its target by instance Uid rather than config id; Upgrade and
            // SkipUpgrade do the same.
            return PrepareCommand<UpgradeBoostCommand>(command => { command.ItemId = entityInstance.Uid; });
        }

        public IPromise ChangeNickname(string newNickname)
        {
            return PrepareCommand<ChangeNicknameCommand>(command => { command.Nickname = newNickname; });
        }

        public IPromise<CheckNicknameResponse.Types.Error> CheckNickname(string newNickname)
        {
            // The command is captured from the init callback so that its Error value can be read
            // after the push resolves.
            CheckNicknameCommand command = null;
            return
                PrepareCommand<CheckNicknameCommand>(c =>
                    {
                        command = c;
                        command.Nickname = newNickname;
                    })
                    .Then(() => Promise<CheckNicknameResponse.Types.Error>.Resolved(command.Error));
        }

        public IPromise BuyPilot(string screen)
        {
            // Takes the next pilot store entry for the current profile; when there is none, the
            // promise is rejected and nothing is queued.
            var price = PlayerProfileUtils.GetNextPilotStoreItem(_profileProvider.Profile, _config);
            if (price == null)
            {
                return Promise.Rejected(new Exception("Can not find pilot to buy"));
            }

            var pilotId = price.Id;
            return PrepareCommand<BuyItemCommand>(command =>
                {
                    command.ItemId = pilotId;
                    // An empty HostUid makes BuyItemCommand put the purchase in storage.
                    command.HostUid = String.Empty;
                    command.Screen = screen;
                })
                .Then(() => { _notificationService.PilotBought(); });
        }

        public IPromise GetNextLevel(string screen)
        {
            _profileProvider.Profile.GetLvl();
            var levelState = PlayerProfileUtils.GetNextProfileUpgrade(
                _profileProvider.Profile, _config);
            // Rejects when there is no next upgrade or when any required currency differs from its
            // required amount. For example, a requirement of 100 with 120 in the wallet is also
            // rejected, since only exact equality passes.
            if (levelState == null || levelState.Requirements.Currency.Any(
                r => _profileProvider.Profile.GetCurrency(r.Key) != r.Value))
            {
                return Promise.Rejected(new Exception("Can not find level"));
            }

            return PrepareCommand<BuyItemCommand>(command =>
                {
                    command.ItemId = levelState.Id;
                    command.HostUid = String.Empty;
                    command.Screen = screen;
                    // IsLvlUp tags created instances "LEVEL" and suppresses the spend analytics
                    // inside the command.
                    command.IsLvlUp = true;
                })
                .Then(() =>
                {
                    _analytics.OnLevelUp();
                });
        }

        public IPromise BuyItem(EntityWithPrice entityWithPrice, string hostUid, string screen, int slotIndex = -1)
        {
            return PrepareCommand<BuyItemCommand>(command =>
                {
                    command.ItemId = entityWithPrice.Id;
                    command.HostSlotIndex = slotIndex;
                    // A null host becomes an empty string so the item goes to storage; slotIndex
                    // matters only when hostUid names a dino.
                    command.HostUid = hostUid ?? String.Empty;
                    command.Screen = screen;
                })
                .Then(() =>
                {
                    // The notification depends on the store entry type, and entries that are
                    // neither dinos nor weapons get none.
                    if (entityWithPrice is StoreDinoConfigData dinoData)
                    {
                        _notificationService.DinoBought(_config.Get<DinoConfigData>(dinoData.ItemId));
                    }
                    else if (entityWithPrice is StoreWeaponConfigData weaponData)
                    {
                        _notificationService.WeaponBought(_config.Get<WeaponConfigData>(weaponData.ItemId));
                    }
                });
        }

        public IPromise EquipWeapon(DinoInstance dino, int slotIndex, WeaponInstance weapon)
        {
            // Read before the push so that the notification receives the weapon that was in the
            // slot beforehand.
            var oldWeapon = dino.Weapons[slotIndex];
            return PrepareCommand<EquipWeaponCommand>(command =>
                {
                    command.HostUid = dino.Uid;
                    command.SlotIndex = slotIndex;
                    command.ItemUid = weapon.Uid;
                })
                .Then(() => { _notificationService.WeaponEquipped(weapon, oldWeapon); });
        }

        public IPromise Upgrade(EntityInstance instance, bool instant, string screen)
        {
            var upgInfo = PlayerProfileUtils.GetUpgradeInfo(instance);
            // Null upgrade info means the instance is at max level, so nothing is queued.
            if (upgInfo == null)
            {
                return Promise.Rejected(new Exception("Max level reached"));
            }

            return PrepareCommand<UpgradeItemCommand>(command =>
                {
                    command.ItemId = instance.Uid;
                    command.Level = upgInfo.Level;
                    // Instant is sent along with the target level from the upgrade info, and the
                    // continuation below branches on the same flag.
                    command.Instant = instant;
                    command.Screen = screen;
                })
                .Then(() =>
                {
                    // A timed upgrade only refreshes the profile and completes when that fetch
                    // does. An instant one shows the upgrade and reports it with the current
                    // screen id, or with an empty string when no UI model resolves.
                    if (!instant) return _profileProvider.GetProfile(false, true).Then(p => { });
                    _notificationService.ShowUpgraded(instance);
                    var _page = Utils.TryToResolve<MetaUIViewModel>()?.CurrentScreen
                                    .ScreenId.ToString() ?? "";
                    _analytics.OnUpgradeEquip(instance.Uid, _page);
                    return Promise.Resolved();
                });
        }

        public IPromise SkipUpgrade(EntityInstance entityInstance, string screen)
        {
            return PrepareCommand<SkipUpgradeCommand>(command =>
                {
                    command.ItemId = entityInstance.Uid;
                    command.Screen = screen;
                })
                .Then(() => _notificationService.ShowUpgraded(entityInstance));
        }

        #endregion

        #region Cheats

        public IPromise AddCurrency(string currencyId, int count)
        {
            return PrepareCommand<CheatAddCurrency>(command =>
            {
                command.CurrencyId = currencyId;
                command.Count = count;
            });
        }

        public IPromise AddItem(string itemId)
        {
            return PrepareCommand<CheatAddItem>(command =>
            {
                command.ItemId = itemId;
            });
        }

        public IPromise RandomizeProfile()
        {
            return PrepareCommand<CheatRandomizeProfile>(c => { });
        }

        public IPromise CheatProfile(Func<PlayerProfile, PlayerProfile> profileUpdaterDelegate)
        {
            try
            {
                // The delegate runs synchronously on the current profile. A null result resolves
                // without queuing; any other profile is sent as JSON in a replace command.
                var profile = profileUpdaterDelegate(_profileProvider.Profile);
                return profile == null ? Promise.Resolved() : PrepareCommand<CheatReplaceProfile>(command =>
                {
                    command.JsonProfile = Newtonsoft.Json.JsonConvert.SerializeObject(profile);
                });
            }
            catch (Exception e)
            {
                // Exceptions from the delegate, from serialization or from preparing the command
                // become a rejected promise instead of escaping to the caller.
                return Promise.Rejected(e);
            }
        }

        #endregion
    }
}
