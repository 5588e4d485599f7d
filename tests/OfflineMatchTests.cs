using System;
using System.Diagnostics;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using FullMetalMonsters.Meta.View;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

namespace Game.Tests
{
    /// <summary>
    /// Matches against bots from the hangar's battle button: the stand-in matchmaking answers a
    /// local battle and OfflineNetworkService runs the match server's code inside the client, on
    /// the real clock, so each test plays a few seconds of a match made short through the config.
    /// </summary>
    public class OfflineMatchTests : IDisposable
    {
        /// <summary>
        /// The offline player's cached profile: one hangar dino armed with the machine gun and the
        /// rocket, an empty storage, and a wallet that includes two pilots. The TDM test expects
        /// each bot dino to carry these same two weapon ids, and the kills test relies on this
        /// single dino being all the player has.
        /// </summary>
        private const string ArmedProfile = @"{""PlayerId"":""offline-1"",""Nickname"":""Rex"",""BattlesCount"":3,
""Hangar"":[{""Uid"":""D1"",""DataId"":""ID_DINO_RAPTOR_1"",""PurchaseType"":""CURRENCY"",""Weapons"":[{""Uid"":""W1"",""DataId"":""ID_WEAPON_MACHINEGUN_1"",""PurchaseType"":""CURRENCY""},{""Uid"":""W2"",""DataId"":""ID_WEAPON_ROCKET_1"",""PurchaseType"":""CURRENCY""}]}],
""Storage"":{""Dinos"":[],""Weapons"":[]},
""Wallet"":[{""Key"":""ID_SOFT_CURRENCY"",""Value"":100},{""Key"":""ID_HARD_CURRENCY"",""Value"":5},{""Key"":""ID_PRIMARY_LVL"",""Value"":1},{""Key"":""ID_PRIMARY_EXP"",""Value"":0},{""Key"":""ID_PILOTS_COUNT"",""Value"":2}],
""UpgradesTimers"":[],""CurrencyRegenerationTS"":[]}";

        /// <summary>
        /// Started anew for each test and stopped in Dispose; its ports are handed to the scenes,
        /// so the boot talks to these servers.
        /// </summary>
        private readonly Servers.RunningServers _servers;

        public OfflineMatchTests()
        {
            // Clears any scene or object left by an earlier test before new servers start; tests
            // take turns, as set at assembly level in TestSetup.
            Engine.Reset();
            _servers = Servers.StandInServers.Start();
            // Must be set before StartFromHangar registers the scenes and loads Bootstrap, or the
            // boot would not find these servers.
            Start.Scenes.ProfileServerPort = _servers.ProfilePort;
            Start.Scenes.MatchmakingPort = _servers.MatchmakingPort;
        }

        public void Dispose()
        {
            // Resets the engine first, then stops the servers.
            Engine.Reset();
            _servers.Stop();
            // Removes the keys StartFromHangar writes and the ones the game stores (mode, cached
            // profile and secret key, last match, ping cache), so no test boots with another's
            // profile or settings.
            var storage = PlayerPrefsUtils.Storage;
            storage.Delete("ApplicationConfig.Mode");
            storage.Delete("CompletedTutorials");
            storage.Delete("TermsAccepted");
            storage.Delete("_lastMatchInfo");
            storage.Delete<PlayerProfileProviderBase.CachedProfile>();
            storage.Delete<PlayerProfileProviderBase.CachedSecretKey>();
            storage.Delete("PingCache");
            storage.Delete("PingLastRequestTime");
        }

        /// <summary>Plays frames at the frame clock's pace until the condition holds.</summary>
        internal static bool PlayUntil(Func<bool> done, double seconds = 10)
        {
            // Uses the wall clock; the condition is tested before every frame, so a condition
            // already true runs no frame.
            var clock = Stopwatch.StartNew();
            while (!done() && clock.Elapsed.TotalSeconds < seconds)
            {
                Engine.Frame();
                // Sleeping one frame's length keeps game time in step with real time; the cast
                // truncates, so 0.0333 s sleeps 33 ms.
                System.Threading.Thread.Sleep((int)(Engine.FrameTime * 1000));
            }
            // Checked once more so a frame that met the condition just as time ran out still
            // counts; callers wrap the result in Assert.True with a label.
            return done();
        }

        internal static T Live<T>() where T : Component
        {
            // An object that exists but is inactive counts as absent, so hidden screens read as
            // null; callers use ?. on the result.
            var live = UnityEngine.Object.FindObjectOfType<T>();
            return live != null && live.gameObject.activeInHierarchy ? live : null;
        }

        /// <summary>
        /// Reaches the hangar (offline with an armed cached profile, or online with the server's
        /// default one), shortens the mode's match (every mode's when none is named) through the
        /// live config, presses the battle button and plays until the match's scenes are up.
        /// </summary>
        internal static IMatch StartFromHangar(bool online, MatchObjective? objective, int duration, Action<DominationConfigData> domination = null, int players = 0)
        {
            var storage = PlayerPrefsUtils.Storage;
            // Online: removing the stored mode lets the app fall back to its default, and the
            // profile comes from the server.
            if (online)
            {
                storage.Delete("ApplicationConfig.Mode");
            }
            else
            {
                // Offline: online mode is switched off and ArmedProfile is cached with Version 2,
                // so the provider loads it.
                ApplicationConfig.UseOnlineMode = false;
                storage.Set(new PlayerProfileProviderBase.CachedProfile { Version = 2, Profile = JsonConvert.DeserializeObject<PlayerProfile>(ArmedProfile) });
            }
            // Accepted terms and completed tutorials keep any popup or tutorial from standing
            // between boot and the hangar.
            storage.Set("TermsAccepted", "yes");
            // The shipped config is loaded separately only to list tutorial step ids; the stored
            // string is ';'-joined with a leading ';', e.g. ";Tutorial_gameplay;A;B".
            var shipped = new ConfigService();
            shipped.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "");
            storage.Set("CompletedTutorials", ";Tutorial_gameplay;" + string.Join(";", shipped.GetAll<TutorialStepConfig>().Select(t => t.Id)));
            Start.Scenes.RegisterAll();
            SceneManager.LoadScene("Bootstrap");
            // Resolved only after the Bootstrap load.
            var states = ProjectContext.Instance.Container.Resolve<GameStateMachineService>();
            // Both must hold: a live hangar view and the Menu state, within 20 s.
            Assert.True(PlayUntil(() => Live<HangarBattleViewModel>() != null && states.CurrentState == GameStateMachineService.GameStates.Menu, 20), "hangar");

            var project = ProjectContext.Instance.Container;
            // Edits the MatchConfigData objects the running game will use; a null objective
            // shortens every mode.
            foreach (var mode in project.Resolve<ConfigService>().GetAll<MatchConfigData>().Where(c => objective == null || c.Objective == objective))
            {
                mode.MatchDuration = duration;
                // A zero countdown starts the match at once, so the short durations are spent on
                // play.
                mode.Countdown = 0;
            }
            if (domination != null)
            {
                // Single throws unless the config holds exactly one domination entry.
                domination(project.Resolve<ConfigService>().GetAll<DominationConfigData>().Single());
            }
            // Null leaves the mode to matchmaking, which rotates it (see the no-mode test);
            // RequiredPlayersCount 0 is the default, and the nearer-enemy test asks for 3.
            project.Resolve<MMService>().PreferredObjective = objective;
            project.Resolve<MMService>().RequiredPlayersCount = players;
            Live<HangarBattleViewModel>().StartMatch();
            // The match exists once IMatch can be resolved; it is resolved again for the return
            // value.
            Assert.True(PlayUntil(() => FullMetalMonsters.Core.Utils.TryToResolve<IMatch>() != null, 10), "match");
            return FullMetalMonsters.Core.Utils.TryToResolve<IMatch>();
        }

        [Fact]
        public void TheBattleButtonStartsAMatchAgainstTheConfiguredBotsWhoComeAtThePlayerAndShoot()
        {
            // Offline play still reports MatchType.Network, since the client runs the match
            // server's code.
            var match = StartFromHangar(false, MatchObjective.TDM, 60);
            var parameters = FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>();
            Assert.Equal("Arena", parameters.MatchLocation);
            Assert.Equal(MatchObjective.TDM, parameters.MatchConfig.Objective);
            Assert.Equal(MatchType.Network, parameters.MatchType);
            // Exactly one bot, from preset ID_MM_BOTS_1, with two dinos, each carrying the
            // profile's two weapons, on the other team from the player.
            var bot = Assert.Single(parameters.Players, p => p.PlayerType == PlayerType.Bot);
            Assert.Equal("ID_MM_BOTS_1", parameters.BotPreset.Id);
            Assert.Equal(2, bot.Config.Count);
            Assert.All(bot.Config, d => Assert.Equal(new[] { "ID_WEAPON_MACHINEGUN_1", "ID_WEAPON_ROCKET_1" }, d.Weapons.Select(w => w.DataId)));
            Assert.NotEqual(parameters.Players.Single(p => p.PlayerType != PlayerType.Bot).Team, bot.Team);

            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            // The bot spawns on its own; the player spawns only on request, with its only dino.
            Assert.True(PlayUntil(() => state.PlayerStates.Any(p => p.PlayerId == bot.Id), 8), "bot spawned");
            match.RequestPlayerSpawn(match.GetPlayerControlledId(), 0).Done();
            Assert.True(PlayUntil(() => match.GetPlayerControlled() != null, 3), "player spawned");
            var player = match.GetPlayerControlled();
            // Reads the list on every call, so each check sees the bot's current state.
            PlayerState Enemy() => state.PlayerStates.Single(p => p.PlayerId == bot.Id);
            // Distance at spawn; the test passes once the player has lost HP below 1000 and the
            // gap has shrunk by more than 5 units. The failure message shows both values.
            var distance = Distance(player, Enemy());

            // The bot picks the player as its goal, fires and closes in.
            Assert.True(PlayUntil(() => player.Hp < 1000 && Distance(player, Enemy()) < distance - 5, 10),
                "hp " + player.Hp + ", distance " + Distance(player, Enemy()) + " from " + distance);
        }

        /// <summary>
        /// Horizontal distance on X and Z only, ignoring height: (3, _, 4) against (0, _, 0) gives
        /// 5.
        /// </summary>
        private static float Distance(PlayerState a, PlayerState b)
        {
            var dx = a.Position.X - b.Position.X;
            var dz = a.Position.Z - b.Position.Z;
            return (float)Math.Sqrt(dx * dx + dz * dz);
        }

        [Fact]
        public void FreeForAllGivesEachPlayerATeamOfItsOwnAndSpawnsOnThePointsInTurn()
        {
            var match = StartFromHangar(false, MatchObjective.FFA, 60);
            var parameters = FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>();
            Assert.Equal(MatchObjective.FFA, parameters.MatchConfig.Objective);
            // In FFA the two players sit on teams 1 and 2, one each.
            Assert.Equal(new byte[] { 1, 2 }, parameters.Players.Select(p => p.Team).OrderBy(t => t));
            var bot = parameters.Players.Single(p => p.PlayerType == PlayerType.Bot);

            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            Assert.True(PlayUntil(() => state.PlayerStates.Any(p => p.PlayerId == bot.Id), 8), "bot spawned");
            match.RequestPlayerSpawn(match.GetPlayerControlledId(), 0).Done();
            Assert.True(PlayUntil(() => match.GetPlayerControlled() != null, 3), "player spawned");
            // The map's FFA points, in spawn order: the bot took the first, the player the second.
            Assert.Equal(-20f, state.PlayerStates.Single(p => p.PlayerId == bot.Id).Position.X);
            Assert.Equal(20f, match.GetPlayerControlled().Position.X);
        }

        [Theory]
        [InlineData(MatchObjective.TDM, new byte[] { 1, 2, 1, 2 })]
        [InlineData(MatchObjective.FFA, new byte[] { 1, 2, 3, 4 })]
        [InlineData(MatchObjective.Endless, new byte[] { 1, 2, 3, 4 })]
        public void BotsFollowThePlayersIdsAndTakeTeamsByMode(MatchObjective mode, byte[] teams)
        {
            // Runs no match: the parameters are built straight from the shipped configs and maps.
            var config = new ConfigService();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "");
            var maps = new FullMetalMonsters.Meta.Services.MapsConfigsProvider(null);
            maps.Load(Resources.Load<TextAsset>("Configs/MapsConfig").bytes, "");
            var profile = JsonConvert.DeserializeObject<PlayerProfile>(ArmedProfile);
            var candidate = new FullMetalMonsters.Matchmaking.Protocol.CandidateInfoDto { PlayerId = profile.PlayerId, Team = 1 };

            // Four slots with one human candidate on team 1: the bots take ids 2 to 4. TDM
            // alternates teams as 1, 2, 1, 2, while FFA and Endless give every player its own
            // team.
            var parameters = FullMetalMonsters.GameServer.MatchParametersCreator.Create("b1", "Arena", 4, mode, maps.RawConfigs(), config.RawConfigs(),
                new System.Collections.Generic.Dictionary<byte, PlayerProfile> { { 1, profile } }, new FullMetalMonsters.GameServer.EmptyLogger(),
                new System.Collections.Generic.List<FullMetalMonsters.Matchmaking.Protocol.CandidateInfoDto> { candidate }, false, "");

            Assert.Equal(new byte[] { 1, 2, 3, 4 }, parameters.Players.Select(p => p.Id));
            Assert.Equal(teams, parameters.Players.Select(p => p.Team));
            Assert.Equal(mode, parameters.MatchConfig.Objective);
            // Endless plays on the FFA points and does not end on time.
            Assert.Equal(mode == MatchObjective.Endless ? 99999 : 300, parameters.MatchConfig.MatchDuration);
        }

        [Fact]
        public void DominationTheBotCapturesTheBeaconAndItDrainsTheOtherTeamsScore()
        {
            // A one-second capture time lets the bot take the beacon well inside the 12-second
            // wait.
            var match = StartFromHangar(false, MatchObjective.DOM, 60, dom => dom.CaptureTime = 1);
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            Assert.True(PlayUntil(() => state.MatchState.BeaconStates.Count == 1, 5), "beacon");
            // The beacon starts neutral, on team 0.
            Assert.Equal(0, state.MatchState.BeaconStates[0].TeamId);

            // The bot spawns on its team's point, inside the beacon's circle (MapsConfig), and holds it.
            Assert.True(PlayUntil(() => state.MatchState.BeaconStates[0].TeamId == 2, 12), "captured");
            // Team 1's score falls below 1000 while team 2's stays at 1000, so the held beacon
            // drains only the other team.
            Assert.True(PlayUntil(() => state.MatchState.TeamScores.Single(t => t.Key == 1).Value.Score < 1000, 3), "drained");
            Assert.Equal(1000, state.MatchState.TeamScores.Single(t => t.Key == 2).Value.Score);
        }

        /// <summary>Plays until the bot has spawned, then spawns the player's only dino.</summary>
        internal static (GameState state, MatchPlayer bot) SpawnBotAndPlayer(IMatch match)
        {
            // The same spawn sequence the first tests run inline; OnlineMatchTests calls it as
            // well.
            var bot = FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>().Players.Single(p => p.PlayerType == PlayerType.Bot);
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            Assert.True(PlayUntil(() => state.PlayerStates.Any(p => p.PlayerId == bot.Id), 8), "bot spawned");
            match.RequestPlayerSpawn(match.GetPlayerControlledId(), 0).Done();
            Assert.True(PlayUntil(() => match.GetPlayerControlled() != null, 3), "player spawned");
            return (state, bot);
        }

        [Fact]
        public void ATeamWithNoPilotsLeftLosesByKillsToTheTeamStillAlive()
        {
            var match = StartFromHangar(false, MatchObjective.TDM, 60);
            var (state, _) = SpawnBotAndPlayer(match);
            // Set after spawning, on the live match config, so the win by kills is declared
            // without waiting.
            FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>().MatchConfig.TimeToWinByAllEnemiesDead = 0;

            // One dino for two pilots: once it is destroyed, team 1 has no usable slot left.
            match.DestroySelf();

            // ?. is needed because Result stays null until the match finishes.
            Assert.True(PlayUntil(() => state.MatchState.Result?.FinishReason == MatchFinishReason.Kills, 5), "finished by kills");
            Assert.Equal(2, state.MatchState.Result.WinnerTeam);
            Assert.True(PlayUntil(() => Live<MatchResultVM>()?.EndTip != null, 3), "result screen");
            // The tip for this finish by kills; compare battleend_type_2 in the time-up test,
            // where nobody scored.
            Assert.Equal("battleend_type_1", Live<MatchResultVM>().EndTip);
            Assert.True(Live<MatchResultVM>().IsLose);
        }

        [Fact]
        public void TheBotGoesForABeaconUnlessAggressiveThenForAnEnemyElseWaits()
        {
            // Uses the default capture time; only the bot's choice of goal is checked.
            var match = StartFromHangar(false, MatchObjective.DOM, 60);
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            var bot = FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>().Players.Single(p => p.PlayerType == PlayerType.Bot);
            // The bot and the beacon must both exist before a brain is built, since the goal
            // depends on them.
            Assert.True(PlayUntil(() => state.PlayerStates.Any(p => p.PlayerId == bot.Id) && state.Beacons.Count == 1, 8), "bot and beacon");
            var factory = FullMetalMonsters.Core.Utils.TryToResolve<FullMetalMonsters.Ai.States.IBotFsmFactory>();

            // A fresh brain for the live bot, past its wait, choosing once.
            object Goal(float aggression)
            {
                // Each call builds a new brain on the live bot's state, so earlier calls leave no
                // trace.
                var fsm = factory.Create(new FullMetalMonsters.Ai.States.BotData { GameState = state, PlayerState = state.PlayerStates.Single(p => p.PlayerId == bot.Id) });
                fsm.Data.Config = new BotSettingsConfigData { Aggression = aggression };
                // The long first update passes the wait; the short second one makes the choice.
                fsm.DoUpdate(10);
                fsm.DoUpdate(0.03f);
                return fsm.State;
            }

            // Aggression 0 heads for the beacon; aggression 1 with no enemy spawned does nothing.
            Assert.IsType<FullMetalMonsters.Ai.States.CatchBeaconState>(Goal(0));
            Assert.IsType<FullMetalMonsters.Ai.States.DoNothingState>(Goal(1));
            match.RequestPlayerSpawn(match.GetPlayerControlledId(), 0).Done();
            // Players.Count of 2 means the player's unit is in the world, so an aggressive brain
            // now has a target.
            Assert.True(PlayUntil(() => match.GetPlayerControlled() != null && state.Players.Count == 2, 3), "player spawned");
            Assert.IsType<FullMetalMonsters.Ai.States.AttackTargetState>(Goal(1));
        }

        [Fact]
        public void OfTwoEnemiesAheadTheBotAttacksTheNearer()
        {
            // Three players give two bots: one against the player and one on the player's team.
            var match = StartFromHangar(false, MatchObjective.TDM, 60, players: 3);
            var parameters = FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>();
            var state = FullMetalMonsters.Core.Utils.TryToResolve<GameState>();
            Assert.True(PlayUntil(() => state.Players.Count == 2, 8), "bots spawned");
            match.RequestPlayerSpawn(match.GetPlayerControlledId(), 0).Done();
            Assert.True(PlayUntil(() => state.Players.Count == 3, 3), "player spawned");
            // Maps a MatchPlayer, chosen by the predicate, to its live unit through the player id.
            Player Unit(Func<MatchPlayer, bool> which) => state.Players.Single(u => u.PlayerId == parameters.Players.Single(which).Id);
            var bot = Unit(p => p.Team == 2);
            var player = Unit(p => p.PlayerType != PlayerType.Bot);
            var allyBot = Unit(p => p.PlayerType == PlayerType.Bot && p.Team == 1);

            // Both enemies straight ahead of the bot: the player, and farther off the player's teammate.
            bot.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
            // The bot faces +Z at the origin, so the player at 5 units and the ally bot at 12 are
            // both straight ahead.
            player.transform.position = new Vector3(0, 0, 5);
            allyBot.transform.position = new Vector3(0, 0, 12);
            var fsm = FullMetalMonsters.Core.Utils.TryToResolve<FullMetalMonsters.Ai.States.IBotFsmFactory>()
                .Create(new FullMetalMonsters.Ai.States.BotData { GameState = state, PlayerState = state.PlayerStates.Single(p => p.PlayerId == bot.PlayerId) });
            fsm.Data.Config = new BotSettingsConfigData { Aggression = 1 };
            // The same wait-then-choose steps as Goal, plus one more short update before the
            // target is read.
            fsm.DoUpdate(10);
            fsm.DoUpdate(0.03f);
            fsm.DoUpdate(0.03f);
            var attack = Assert.IsType<FullMetalMonsters.Ai.States.AttackTargetState>(fsm.State);
            Assert.Equal(player.InstanceId, attack.AimingTarget);
        }

        [Fact]
        public void AnEndlessMatchRunsFromTheBattleButton()
        {
            var match = StartFromHangar(false, MatchObjective.Endless, 60);
            Assert.Equal(MatchObjective.Endless, FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>().MatchConfig.Objective);
            // Endless plays on the FFA points, so the spawns match the FFA test.
            var (state, bot) = SpawnBotAndPlayer(match);
            // It plays on the map's FFA points, in spawn order.
            Assert.Equal(-20f, state.PlayerStates.Single(p => p.PlayerId == bot.Id).Position.X);
            Assert.Equal(20f, match.GetPlayerControlled().Position.X);
        }

        [Fact]
        public void NamingNoModeTheBattleButtonPlaysTheMapsModesInTurn()
        {
            // With no mode named, the first match is TDM, and two seconds lets it end on time.
            StartFromHangar(false, null, 2);
            Assert.Equal(MatchObjective.TDM, FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>().MatchConfig.Objective);
            Assert.True(PlayUntil(() => Live<MatchResultVM>()?.EndTip != null, 12), "result screen");
            // Back to the boot flow; the test then waits for the hangar to show and the result
            // screen to go.
            Live<MatchResultVM>().LeaveToBoot();
            Assert.True(PlayUntil(() => Live<HangarBattleViewModel>() != null && Live<MatchResultVM>() == null, 10), "back in the hangar");

            Live<HangarBattleViewModel>().StartMatch();
            // ?. is needed because there may be no MatchParameters between matches; the second
            // press plays FFA.
            Assert.True(PlayUntil(() => FullMetalMonsters.Core.Utils.TryToResolve<MatchParameters>()?.MatchConfig.Objective == MatchObjective.FFA, 10), "FFA next");
        }

        [Fact]
        public void OnTimeUpTheResultScreenShowsTheRewardsAndTheHangarsProfileHoldsThem()
        {
            // Online, with the server's default profile; a two-second TDM ends on time.
            StartFromHangar(true, MatchObjective.TDM, 2);
            var profile = ProjectContext.Instance.Container.Resolve<IProfileProvider>();
            // The soft currency before the match, used as the base for the reward check.
            var soft = profile.Profile.GetCurrency(PlayerProfileUtils.SoftCurrencyId);

            // Waits until the result screen has filled in the ally team, not just until it exists.
            Assert.True(PlayUntil(() => Live<MatchResultVM>()?.AllyTeam.Count > 0, 12), "result screen");
            var result = Live<MatchResultVM>();
            // Nobody scored: the tip for a team left at 0 points.
            Assert.Equal("battleend_type_2", result.EndTip);
            Assert.True(result.IsLose);
            // The post-match ad popup waits for a choice; closed, the match's own reward is given.
            Live<FullMetalMonsters.Popups.VideoAdsPopup>().Close();
            // The reward is 40 soft currency over the amount held before the match.
            Assert.Equal(40, ProjectContext.Instance.Container.Resolve<IProfileProvider>().Profile.GetCurrency(PlayerProfileUtils.SoftCurrencyId) - soft);

            result.LeaveToBoot();

            Assert.True(PlayUntil(() => Live<HangarBattleViewModel>() != null && Live<MatchResultVM>() == null, 10), "back in the hangar");
            // After returning to the hangar, the profile still holds the +40.
            Assert.Equal(soft + 40, ProjectContext.Instance.Container.Resolve<IProfileProvider>().Profile.GetCurrency(PlayerProfileUtils.SoftCurrencyId));
        }
    }
}
