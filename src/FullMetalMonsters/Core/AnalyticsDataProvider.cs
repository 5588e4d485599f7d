/*
 * Turns game, matchmaking, battle, store and profile happenings into named analytics events and
 * profile attributes sent through AnalyticsService, and also forwards revenue, tutorial and level
 * calls to the AppsFlyer and Facebook services. Construction wires pause and resume of a
 * persistent game object to analytics session pause and resume and starts the service. The first
 * profile passed to OnProfileUpdated sets the analytics profile id and is cached. That cached
 * profile supplies the global parameters merged into events by AddGlobalParameters and the
 * attributes pushed by ProfileUpdated. Methods that read the cached profile need OnProfileUpdated
 * to have run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Core;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Facebook;
using FullMetalMonsters.GameServer;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Network;
using FullMetalMonsters.Meta.Protocol;
using FullMetalMonsters.Meta.Shared;
using StoreActions = FullMetalMonsters.Meta.StoreActions;
using Grpc.Core;
using Grpc.Core.Internal;
using UnityEngine;
using Zenject;
using LobbyMatchResult = FullMetalMonsters.Core.Network.MatchFinishResult;

namespace FullMetalMonsters.Core
{
    public class AnalyticsDataProvider : Service
    {
        /// <summary>
        /// Members are sent as text through ToString in the "result" field of the matchmaking
        /// event, so renaming a member changes the reported data.
        /// </summary>
        public enum MMStatus
        {
            left,
            matched,
            disconnected,
            send_mm_request,
            received_mm_response,
            joined_lobby,
            joined_room,
            received_match_parameters,
            region_selected,
            local_game,
        }

        /// <summary>
        /// The member name becomes the finish_reason value of player_battle_finish, so renaming
        /// changes reported data.
        /// </summary>
        public enum MatchFinishReason
        {
            finished,
            left,
            left_no_pilots,
            disconnected,
        }

        /// <summary>
        /// Sent as the category of a currency event; buy, upgrade and skip_time also cause
        /// OnCurrencyChanged to rewrite item_id into a category-prefixed path, while the other
        /// reasons keep item_id as given.
        /// </summary>
        public enum CurrencySpentReason
        {
            buy,
            upgrade,
            skip_time,
            iap,
            lvl_up,
            battle_reward
        }

        public enum SpentReason
        {
            buy,
            upgrade,
            skip_time,
        }

        private AnalyticsService _analyticsService;
        private DontDestroyOnLoadGO _go;
        [Inject] private ConfigService _config;
        private PlayerProfile _profile;
        /// <summary>
        /// Maps the two tracked internal currency ids to analytics names. OnCurrencyChanged uses
        /// the mapped value as the event name itself, and offer content uses it as a prefix. Every
        /// lookup is guarded by IsCurrency, which tests exactly these two keys, so adding a
        /// currency needs both places changed.
        /// </summary>
        private Dictionary<string, string> _currencyMap =
            new Dictionary<string, string>()
            {
                { "ID_SOFT_CURRENCY", "soft_currency" },
                { "ID_HARD_CURRENCY", "hard_currency" },
            };

        /// <summary>
        /// Last hangar power sent as a profile attribute; it starts at 0, so a first report of 0 is
        /// never sent.
        /// </summary>
        private int _hangarPowerCached;
        [Inject] private IAppsFlyerService _appsFlyerService;
        [Inject] private IFacebookService _fbService;

        /// <summary>
        /// Zenject constructor injection; Begin runs from here, so session start and pause
        /// subscriptions happen at construction. Field-injected members such as _config and the
        /// revenue services are filled in by Zenject after the constructor, so Begin must not use
        /// them.
        /// </summary>
        [Inject]
        public AnalyticsDataProvider(AnalyticsService analyticsService, DontDestroyOnLoadGO go)
        {
            _analyticsService = analyticsService;
            _go = go;

            Begin();
        }

        public override void Begin()
        {
            base.Begin();

            // App pause and resume on the persistent object become analytics session pause and
            // resume.
            _go.OnPaused += OnPause;
            _go.OnResumed += OnResume;
            _analyticsService.Begin();
            // Resumes the session right after starting it, so the first session is open without
            // waiting for a resume event.
            _analyticsService?.ResumeSession();
        }

        /// <summary>
        /// Only the first call sends the profile id; later calls just replace the cached profile,
        /// so a changed PlayerId is not sent again.
        /// </summary>
        public void OnProfileUpdated(PlayerProfile profile)
        {
            if (_profile == null)
            {
                ReportPlayerProfile(profile);
            }
            _profile = profile;
        }
        
        private void OnResume()
        {
            _analyticsService?.ResumeSession();
        }

        /// <summary>
        /// The warning log omits the error message, and "description" is added only when that
        /// message is non-empty; the event is always sent forced.
        /// </summary>
        public void GrpcError(string channel, string details, string errosMsg)
        {
            Debug.LogWarning("RpcException:channel=" + channel + ",details=" + details);

            var data = new Dictionary<string, object>()
            {
                {"channel", channel},
                {"detail", details},
            };
            if (!string.IsNullOrEmpty(errosMsg))
            {
                data.Add("description", errosMsg);
            }

            _analyticsService?.ReportEvent("grpc_network_error", data, true);
        }
        
        private void OnPause()
        {
            _analyticsService?.PauseSession();
        }

        /// <summary>
        /// The callback is handed straight to the service; if there is no service, it is never
        /// invoked.
        /// </summary>
        public void GetAnalyticsId(Action<string> callback)
        {
            _analyticsService?.GetAnalyticsId(callback);
        }

        private void ReportPlayerProfile(PlayerProfile profile)
        {
            NamedLogger.Log("Analytics", "ProfileId set to:" + profile.PlayerId);
            _analyticsService?.SetProfileID(profile.PlayerId);
        }

        /// <summary>
        /// Even with no parameters of its own, the event carries the global profile parameters;
        /// before a profile is cached, the dictionary is empty.
        /// </summary>
        public void ReportEvent(string message, bool forced = false)
        {
            NamedLogger.Log("Analytics", "Event " + message);
            _analyticsService?.ReportEvent(message, AddGlobalParameters(new Dictionary<string, object>()), forced);
        }

        public void ReportEvent(string message, string key, object value, bool forced = false)
        {
            NamedLogger.Log("Analytics", $"Event {message}|key:{key}|value:{value}");

            _analyticsService?.ReportEvent(message,
                AddGlobalParameters(new Dictionary<string, object> {{key, value}}), forced);
        }

        /// <summary>
        /// Unlike the parameterless overload, an empty dictionary here skips the global parameters
        /// entirely. For example, ReportEvent("x") sends level and profileID, but ReportEvent("x",
        /// new Dictionary&lt;string, object&gt;()) sends none. The log line joins the KeyValuePair
        /// entries with ';'.
        /// </summary>
        public void ReportEvent(string message, Dictionary<string, object> parameters, bool forced = false)
        {
            NamedLogger.Log("Analytics", "Event " + message + "|" + string.Join(";", parameters));

            if (parameters.Count == 0)
            {
                _analyticsService?.ReportEvent(message, forced);
                return;
            }

            _analyticsService?.ReportEvent(message, AddGlobalParameters(parameters), forced);
        }

        /// <summary>
        /// The last power seen by OnHangarPowerReceived, or 0 before any has arrived.
        /// </summary>
        public int HangarPower => _hangarPowerCached;

        /// <summary>
        /// Copies the caller's dictionary so it is left untouched, then appends the five profile
        /// fields. Dictionary.Add throws ArgumentException if the caller already used one of those
        /// keys, such as "level" or "nickname". Without a cached profile, the copy is returned
        /// unchanged.
        /// </summary>
        public Dictionary<string, object> AddGlobalParameters(Dictionary<string, object> parameters)
        {
            var newParameters = new Dictionary<string, object>(parameters);
            if (_profile != null)
            {
                newParameters.Add("level", _profile.GetLvl());
                newParameters.Add("profileID", _profile.PlayerId);
                newParameters.Add("battles", _profile.BattlesCount);
                newParameters.Add("payer", _profile.Payer);
                newParameters.Add("nickname", _profile.Nickname);
            }

            return newParameters;
        }

        /// <summary>
        /// Sends the attribute only when the value changes; reports of 120 then 120 produce a
        /// single update.
        /// </summary>
        public void OnHangarPowerReceived(int power)
        {
            if (_hangarPowerCached != power)
            {
                _analyticsService?.OnProfileUpdated(new List<AnalyticsService.ProfileAttribute>()
                {
                    new AnalyticsService.ProfileNumberAttribute()
                        {Key = "hangar_power", Value = power},
                });
                _hangarPowerCached = power;
            }
        }

        /// <summary>
        /// Pushes level, battles, both currency balances, payer and registration date as typed
        /// profile attributes. RegDate is read as Unix seconds; FromUnixTimeSeconds gives a zero
        /// offset, so the string shows UTC time as "yyyy-MM-dd HH:mm:ss". The profile argument must
        /// be non-null.
        /// </summary>
        public void ProfileUpdated(PlayerProfile profile)
        {
            var lvl = profile.GetLvl();

            _analyticsService?.OnProfileUpdated(new List<AnalyticsService.ProfileAttribute>()
            {
                new AnalyticsService.ProfileNumberAttribute() {Key = "level", Value = lvl},
                new AnalyticsService.ProfileNumberAttribute() {Key = "battles", Value = profile.BattlesCount},
                new AnalyticsService.ProfileNumberAttribute()
                    {Key = "hard_currency_balance", Value = profile.GetCurrency("ID_HARD_CURRENCY")},
                new AnalyticsService.ProfileNumberAttribute()
                    {Key = "soft_currency_balance", Value = profile.GetCurrency("ID_SOFT_CURRENCY")},
                new AnalyticsService.ProfileBoolAttribute() {Key = "payer", Value = profile.Payer},
                new AnalyticsService.ProfileStringAttribute()
                {
                    Key = "reg_date",
                    Value = DateTimeOffset.FromUnixTimeSeconds(profile.RegDate).DateTime
                        .ToString("yyyy-MM-dd HH:mm:ss")
                }
            });
        }

        public void OnNicknameChanged(string oldNickname, string newNickname)
        {
            var parameters = new Dictionary<string, object>
                {["new_nickname"] = newNickname, ["old_nickname"] = oldNickname};
            ReportEvent("nickname_changed", parameters);
        }

        /// <summary>
        /// This hook and the two that follow only refresh the profile attributes from the cached
        /// profile, so they depend on OnProfileUpdated having run.
        /// </summary>
        public void OnBattleFinished()
        {
            ProfileUpdated(_profile);
        }

        public void OnCurrencySpent()
        {
            ProfileUpdated(_profile);
        }

        public void OnIAPPurchased()
        {
            ProfileUpdated(_profile);
        }

        public void OnMMStarted()
        {
            ReportEvent("button_click_battle");
        }

        /// <summary>
        /// game_mode is added only when non-null, while region id and name are included as given,
        /// even if null. matchmaking_group defaults to 0.
        /// </summary>
        public void OnMMStatus(int wait_time, string game_mode, string regionId, string regionName, MMStatus result,
            int matchmaking_group = 0)
        {
            var parameters = new Dictionary<string, object>
            {
                ["wait_time"] = wait_time,
                ["result"] = result.ToString(),
                ["matchmaking_group"] = matchmaking_group,
                ["region_id"] = regionId,
                ["region_name"] = regionName,
            };
            if (game_mode!=null)
            {
                parameters["game_mode"] = game_mode;
            }
            ReportEvent("matchmaking", parameters);
        }

        /// <summary>
        /// matchmaking_group is always 0 here. Region fields are added only when an MMService
        /// resolves and has a Region, and region_id comes from the Region's ToString.
        /// </summary>
        public void OnMatchStarted(MatchParameters matchParameters, int join_time)
        {
            var parameters = new Dictionary<string, object>();
            parameters["join_time"] = join_time;
            parameters["battle_id"] = matchParameters.MatchId;
            parameters["game_mode"] = matchParameters.MatchConfig.Objective.ToString();
            parameters["map"] = matchParameters.MatchLocation;
            parameters["preset"] = matchParameters.MapPresentIndex;
            parameters["matchmaking_group"] = 0;

            var mm = Utils.TryToResolve<MMService>();

            if (mm != null &&  mm.Region != null)
            {
                parameters["region_id"] = mm.Region.ToString();
                parameters["region_name"] = mm.Region.RegionName;
            }
            ReportEvent("player_battle_start", parameters);
        }

        /// <summary>
        /// Builds a dino_spawn event from the dino's config, the match's kill records and the
        /// player's statistics. Equipment, damage and spawn-point fields are all derived below.
        /// </summary>
        public void OnDinoSpawned(MatchParameters matchParameters, PlayerState state, GameState gameState, ClientPlayerStatistic playerStatistic)
        {
            var dino = state.Config;
            var parameters = new Dictionary<string, object>();
            parameters["battle_id"] = matchParameters.MatchId;
            parameters["dino_name"] = dino.GetData().BaseId;
            parameters["dino_level"] = dino.GetData().Level;
            // Sorting the ability ids makes the joined string independent of the order in which
            // the abilities are stored.
            var abilities = dino.GetData().Abilities.OrderBy(u => u);
            parameters["abilities_names"] = string.Join("/", abilities);
            // Counts every kill record in the game state whose killer is this player id.
            parameters["kills"] = gameState.KillerRecords.FindAll(rec => rec.KillerId == state.PlayerId).Count;
            // Pairs each weapon with its base id and sorts by it, so dino_equip, dino_equip_levels
            // and dino_equip_damage list the weapons in the same order position by position.
            var weps = dino.Weapons.ConvertAll(wep => new KeyValuePair<WeaponInstance, string>(wep, wep.GetData().BaseId));
            weps.Sort((a, b) => a.Value.CompareTo(b.Value));
            
            parameters["dino_equip"] = string.Join("/", weps.ConvertAll(w => w.Value));
            parameters["dino_equip_levels"] = string.Join("/", weps.ConvertAll(w => w.Key.GetData().Level));
            parameters["dino_equip_damage"] = string.Join("/", weps.ConvertAll(wep =>
            {
                // Damage is tracked per weapon data id, so it is split evenly between weapons
                // sharing that id and then rounded. For example, two identical weapons with 301
                // total damage each show "150" after Mathf.RoundToInt of 150.5, which rounds to
                // even. A weapon with no entry shows "0".
                if (playerStatistic.WeaponDamages.TryGetValue(wep.Key.DataId, out var dmg))
                {
                    var count = weps.Count(w => w.Key.DataId == wep.Key.DataId);
                    dmg = dmg / count;
                    return Mathf.RoundToInt(dmg).ToString();
                }
                return "0";
            }));

            // Picks the beacon whose first spawn point is nearest the recorded spawn position.
            // Strict < keeps the earlier beacon on ties, and the id stays 0 when there are no
            // beacons.
            float min_dist = float.MaxValue;
            byte spawnPointId = 0;
            foreach (var beacon in gameState.Beacons)
            {
                var distance = Vector3.Distance(playerStatistic.SpawnPosition, beacon.GetSpawnPoints()[0].position);
                if (distance < min_dist)
                {
                    min_dist = distance;
                    spawnPointId = beacon.Id;
                }
            }
            parameters["spawn_point"] = spawnPointId;
            // lifetime is measured against Time.realtimeSinceStartup, so it is meaningful only
            // when SpawnTime uses that clock. All timing and damage values are truncated to whole
            // numbers by the int casts.
            var timeSinceSpawn = Time.realtimeSinceStartup - playerStatistic.SpawnTime;
            parameters["lifetime"] = (int)timeSinceSpawn;
            parameters["spawn_time"] = (int)playerStatistic.SpawnTime;
            parameters["damage"] = (int)playerStatistic.TotalDamage;
            parameters["melee_damage"] = (int)playerStatistic.MeleeDamage;
            parameters["incoming_damage"] = (int)playerStatistic.ReceivedDamage;
            ReportEvent("dino_spawn", parameters);
        }

        /// <summary>
        /// battle_id is added only with match parameters, and master_address only when mmService
        /// has a Region; the other metrics are always sent as passed.
        /// </summary>
        public void BattlePerformance(float avg_ping, float avg_packets_per_tick, float avg_packes_lost_and_unordered,
            MatchParameters matchParameters, int avg_fps, int median_fps, int min_fps, float max_ping, MMService mmService)
        {
            var parameters = new Dictionary<string, object>();
            parameters["avg_ping"] = avg_ping;
            parameters["max_ping"] = max_ping;
            parameters["avg_packets_per_tick"] = avg_packets_per_tick;
            parameters["avg_packes_lost_and_unordered"] = avg_packes_lost_and_unordered;
            parameters["avg_fps"] = avg_fps;
            parameters["median_fps"] = median_fps;
            parameters["min_fps"] = min_fps;
            if (matchParameters!=null)
            {
                parameters["battle_id"] = matchParameters.MatchId;
            }

            if (mmService!= null && mmService.Region != null)
            {
                parameters["master_address"] = mmService.Region.MasterAddress;
            }

            ReportEvent("battle_performance", parameters);
        }

        public void OnMatchFinished(MatchParameters matchParameters, MatchState state, int myId, bool isAlive,
            MatchFinishReason reason, CalculatedBattleResultDto reward = null)
        {
            // The local player must appear in matchParameters.Players, because pilots and
            // player_team are read from this entry without a null check.
            var playerDeclr = matchParameters.Players.Find(pl => pl.Id == myId);

            var parameters = new Dictionary<string, object>();
            parameters["battle_id"] = matchParameters.MatchId;
            // Counts dead slots from the player's score plus one if the dino is still alive; for
            // example, 2 dead slots while alive gives 3. It gives 0 or 1 when the player has no
            // score entry.
            parameters["dino_spawns"] = (state.PlayerScore.Find(u => u.Key == myId)?.Value.DeadSlots?.Count ?? 0) +
                                        (isAlive ? 1 : 0);
            parameters["pilots"] = playerDeclr.PilotsCount;
            // Divides the match length by the GameLogicConfig simulation frequency, using 0 when
            // there is no result yet.
            parameters["duration"] = (state.Result?.MatchLength ?? 0) / MetaExtensions.GetAny<GameLogicConfig>(_config).SimulationFreq;
            parameters["finish_reason"] = reason.ToString();
            parameters["game_mode"] = matchParameters.MatchConfig.Objective.ToString();
            // Taken from the match score, but replaced below by the reward's TotalKills when a
            // reward for this profile is present.
            parameters["kills"] = state.PlayerScore.Find(u => u.Key == myId)?.Value.Kills ?? (byte)0;
            parameters["map"] = matchParameters.MatchLocation;
            parameters["preset"] = matchParameters.MapPresentIndex;

            parameters["matchmaking_group"] = 0;
            parameters["player_team"] = matchParameters.Players.Find(pl => pl.Id == myId).Team;

            if (state.Result != null)
            {
                // A Finished result reports won or lost by comparing the player's team with
                // WinnerTeam. Any other result is sent as its enum name. end_type is added only
                // when a result exists.
                if (state.Result.MatchFinishResult == LobbyMatchResult.Finished)
                {
                    var playerTeam = playerDeclr.Team;
                    parameters["player_result"] =
                        state.Result.MatchFinishResult == LobbyMatchResult.Finished
                            ? (playerTeam == state.Result.WinnerTeam ? "won" : "lost")
                            : (state.Result.MatchFinishResult == LobbyMatchResult.Draw
                            ? "draw"
                            : "not_finished");
                }
                else
                {
                    parameters["player_result"] = state.Result.MatchFinishResult.ToString();
                }
                parameters["end_type"] = state.Result.FinishReason.ToString();
            }

            // First throws InvalidOperationException when the reward has no entry for the cached
            // profile's id. A null reward skips the damage, kills and reward fields.
            CalculatedPlayerResultDto playerReward = reward?.Results.First(el => el.PlayerId == _profile.PlayerId);
            if (playerReward != null)
            {
                parameters["damage"] = playerReward.TotalDamage;
                parameters["kills"] = playerReward.TotalKills;
                
                // Soft and hard rewards are added only when the reward list contains that
                // currency; their absence leaves the keys out rather than sending 0.
                var softCurrency = playerReward.TotalReward.FirstOrDefault(el => el.CurrencyId== "ID_SOFT_CURRENCY");
                if (softCurrency != null)
                {
                    parameters["soft_reward"] = softCurrency.Count;
                }
                
                var hardCurrency = playerReward.TotalReward.FirstOrDefault(el => el.CurrencyId== "ID_HARD_CURRENCY");
                if (hardCurrency != null)
                {
                    parameters["hard_reward"] = hardCurrency.Count;
                }
            }

            // Tells the analytics backend whether the reward-derived damage, kills and currency
            // fields are present in this event.
            parameters["have_match_result"] = playerReward!=null;
            
            var mm = Utils.TryToResolve<MMService>();
            
            if (mm != null && mm.Region != null)
            {
                parameters["region_id"] = mm.Region.ToString();
                parameters["region_name"] = mm.Region.RegionName;
            }

            ReportEvent("player_battle_finish", parameters);
        }

        /// <summary>
        /// Login and profile-creation events are sent forced, with the status as a single
        /// parameter.
        /// </summary>
        public void OnLogin(string status)
        {
            ReportEvent("login", "status", status, true);
        }

        public void OnProfileCreation(string status)
        {
            ReportEvent("profile_creation", "status", status, true);
        }

        /// <summary>
        /// AppsFlyer receives the price formatted with two decimals, and Facebook receives the raw
        /// float. The transaction event is forced, and the profile attributes are refreshed
        /// afterward.
        /// </summary>
        public void OnTransaction(string inapp_id, string currency, float price, string screen)
        {
            _appsFlyerService.TrackRevenue(inapp_id, screen, price.ToString("F2"), currency);
            _fbService.TrackRevenue(inapp_id, price, currency, screen);
            var parameters = new Dictionary<string, object>();
            parameters["price"] = price;
            parameters["currency"] = currency;
            parameters["screen"] = screen;
            parameters["inapp_id"] = inapp_id;
            ReportEvent("transaction", parameters, true);
            ProfileUpdated(_profile);
        }
        
        public void OnCurrencyChanged(string currency, CurrencySpentReason category, string item_id, int value, string screen, int level)
        {
            // Only the two tracked currencies yield an event name, which is the mapped name
            // itself, such as "soft_currency"; any other currency id returns without reporting.
            var currencyEvent = IsCurrency(currency) ? _currencyMap[currency] : string.Empty;

            if (string.IsNullOrEmpty(currencyEvent))
                return; //Ignore other currencyes

            // For buy, upgrade and skip_time, item_id becomes the category plus an item path. An
            // upgrade of a dino config with BaseId "rex" at level 3 gives "upgrade/dino/rex/3".
            // Store entries resolve their target config and omit the type segment, as in
            // "buy/rex/3". An unknown id or another config type leaves just the category, such as
            // "buy".
            if (category == CurrencySpentReason.buy || category == CurrencySpentReason.upgrade ||
                category == CurrencySpentReason.skip_time)
            {
                var itemAnalyticsId = category.ToString();
                var item = _config.Get(item_id);
                if (item != null)
                {
                    switch (item)
                    {
                        case DinoConfigData dino:
                            itemAnalyticsId += $"/dino/{dino.BaseId}/{dino.Level}";
                            break;

                        case StoreDinoConfigData storeDino:
                            var dinoData = _config.Get<DinoConfigData>(storeDino.ItemId);
                            itemAnalyticsId += $"/{dinoData.BaseId}/{dinoData.Level}";
                            break;

                        case WeaponConfigData weapon:
                            itemAnalyticsId += $"/weapon/{weapon.BaseId}/{weapon.Level}";
                            break;

                        case StoreWeaponConfigData storeWep:
                            var weaponData = _config.Get<WeaponConfigData>(storeWep.ItemId);
                            itemAnalyticsId += $"/{weaponData.BaseId}/{weaponData.Level}";
                            break;
                    }
                }

                item_id = itemAnalyticsId;
            }

            var parameters = new Dictionary<string, object>()
                {{"category", category.ToString()}, {"item_id", item_id}, {"value", value}, {"screen", screen}};
            ReportEvent(currencyEvent, parameters);
            ProfileUpdated(_profile);
        }

        /// <summary>
        /// flush is passed on as the forced flag of the loading_step event.
        /// </summary>
        public void OnTechnicalGameState(string stepName, bool flush)
        {
            ReportEvent("loading_step", "step", stepName, flush);
        }

        public void OnBankOpen(string source)
        {
            var parameters = new Dictionary<string, object>() {{"source", source}};
            ReportEvent("bank_open", parameters);
        }

        public void OnVideoAds(string placement, string result)
        {
            var parameters = new Dictionary<string, object>() {{"placement", placement}, {"result", result}};
            ReportEvent("video_ads_watch", parameters);
        }

        /// <summary>
        /// Only rate_result is sent as a parameter.
        /// </summary>
        public void OnRateUs(string show_reason, string rate_result)
        {
            var parameters = new Dictionary<string, object>();
            parameters["rate_result"] = rate_result;
            ReportEvent("rate_us", parameters);
        }

        public void OnSocialConnect(string social_name, string action)
        {
        }

        /// <summary>
        /// The uid must exist in the cached profile. Any item that is not a DinoInstance is
        /// labelled "weapon", item_name is set only for dino or weapon instances, and item_level
        /// requires the item's Data to be an UpgradableEntityConfigData.
        /// </summary>
        public void OnUpgradeEquip(string uid, string screen)
        {
            var parameters = new Dictionary<string, object>();
            var item = _profile.GetItemByUid(uid);
            parameters["type"] = (item is DinoInstance) ? "dino" : "weapon";
            if (item is DinoInstance dino)
            {
                parameters["item_name"] = dino.GetData().BaseId;
            }
            else if (item is WeaponInstance wep)
            {
                parameters["item_name"] = wep.GetData().BaseId;
            }

            parameters["item_level"] = ((UpgradableEntityConfigData)item.Data).Level;
            parameters["screen"] = screen;
            ReportEvent("upgrade_equip", parameters);
        }

        /// <summary>
        /// The step goes both to Facebook and to a forced analytics event named after
        /// EventName.tutorial.
        /// </summary>
        public void TrackTutorialState(string stepName)
        {
            _fbService.TrackTutorial(stepName);
            ReportEvent(EventName.tutorial.ToString(),
                new Dictionary<string, object>()
                {
                    { "step", stepName }
                }, true);
        }

        /// <summary>
        /// Reads the level and balances from the cached profile at call time, so that profile
        /// should already hold the new level. The level_up event itself is not forced.
        /// </summary>
        public void OnLevelUp()
        {
            _fbService.TrackLevel(_profile.GetLvl());
            ProfileUpdated(_profile);
            var parameters = new Dictionary<string, object>();
            parameters["hard_balance"] = _profile.GetCurrency("ID_HARD_CURRENCY");
            parameters["soft_balance"] = _profile.GetCurrency("ID_SOFT_CURRENCY");
            ReportEvent("level_up", parameters, false);
        }

        public void OnOfferBought(StoreActions.OfferInfo offerInfo)
        {
            SendOfferEvent(offerInfo, OfferAction.purchase);
        }

        public void OnOfferShown(StoreActions.OfferInfo offerInfo)
        {
            SendOfferEvent(offerInfo, OfferAction.show);
        }
        /// <summary>
        /// offer_action stores the enum value itself rather than its name. Content lists each
        /// primary and then each secondary entry as name_count, with tracked currencies renamed,
        /// joined by '/'. For example, a primary of 100 hard currency and a secondary "item1" of 1
        /// gives "hard_currency_100/item1_1", and TrimEnd drops the trailing slash. Only purchases
        /// add the seconds left.
        /// </summary>
        private void SendOfferEvent(StoreActions.OfferInfo offerInfo, OfferAction offerAction)
        {
            var parameters = new Dictionary<string, object>();
            parameters["offer_action"] = offerAction;
            parameters["offer_name"] = offerInfo.OfferConfig.Id;
            parameters["offer_duration"] = (int) offerInfo.Duration.TotalSeconds;
            parameters["offer_discount"] = offerInfo.OfferConfig.Profit;
            var content = "";
            foreach (var primary in offerInfo.OfferConfig.Primary)
            {
                content += $"{(IsCurrency(primary.Key) ? _currencyMap[primary.Key] : primary.Key)}_{primary.Value}/";
            }
            foreach (var primary in offerInfo.OfferConfig.Secondary)
            {
                content += $"{(IsCurrency(primary.Key) ? _currencyMap[primary.Key] : primary.Key)}_{primary.Value}/";
            }
            content= content.TrimEnd('/');
            parameters["offer_content"] = content;
            if (offerAction == OfferAction.purchase)
            {
                parameters["offer_purchase_time"] = (int)offerInfo.TimeLeft.TotalSeconds;
            }
            ReportEvent("offer", parameters);
        }
        /// <summary>
        /// An exact, case-sensitive match against the two tracked currency ids; it guards every
        /// _currencyMap lookup.
        /// </summary>
        private static bool IsCurrency(string itemId)
        {
            return itemId == "ID_SOFT_CURRENCY" || itemId == "ID_HARD_CURRENCY";
        }
    }
}
