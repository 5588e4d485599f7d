using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.Ui.PostGameScreen;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Popups;
using Xunit;
using Zenject;
using static Game.Tests.OfflineMatchTests;

namespace Game.Tests
{
    /// <summary>
    /// Online matches from the hangar's battle button: with GAME_ONLINE_BATTLES set, matchmaking
    /// answers a battle address and the client plays in the battle's room on the Photon stand-in,
    /// which runs the match server's code; with the server's default profile, on the real clock.
    /// </summary>
    public class OnlineMatchTests : IDisposable
    {
        /// <summary>The offline matches' fixture: a fresh engine and stand-in servers, the settings cleared after.</summary>
        private readonly OfflineMatchTests _fixture = new OfflineMatchTests();

        public OnlineMatchTests()
        {
            Environment.SetEnvironmentVariable("GAME_ONLINE_BATTLES", "1");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_ONLINE_BATTLES", null);
            _fixture.Dispose();
        }

        [Fact]
        public void TheBattleButtonPlaysInTheBattlesRoomToTheServersResultThatTheHangarsProfileHolds()
        {
            var match = StartFromHangar(true, MatchObjective.TDM, 60);
            Assert.Equal(ClientState.Joined, ProjectContext.Instance.Container.Resolve<NetworkService>().PeerState);
            var profile = ProjectContext.Instance.Container.Resolve<IProfileProvider>();
            var soft = profile.Profile.GetCurrency(PlayerProfileUtils.SoftCurrencyId);

            // The room hands the client its bot to host, and approves the player's spawn.
            SpawnBotAndPlayer(match);

            // The only monster and pilot gone, the room ends the match by kills.
            match.DestroySelf();
            Assert.True(PlayUntil(() => Live<MatchResultVM>()?.AllyTeam.Count > 0, 10), "result screen");
            Assert.Equal("battleend_type_1", Live<MatchResultVM>().EndTip);
            Assert.True(Live<MatchResultVM>().IsLose);
            Live<VideoAdsPopup>().Close();
            Assert.Equal(soft + 40, profile.Profile.GetCurrency(PlayerProfileUtils.SoftCurrencyId));

            Live<MatchResultVM>().LeaveToBoot();
            Assert.True(PlayUntil(() => Live<HangarBattleViewModel>() != null && Live<MatchResultVM>() == null, 10), "back in the hangar");
            Assert.Equal(soft + 40, ProjectContext.Instance.Container.Resolve<IProfileProvider>().Profile.GetCurrency(PlayerProfileUtils.SoftCurrencyId));
        }

        [Fact]
        public void ADroppedConnectionRejoinsAsTheSameActorAndOnceTheRoomIsGoneTheClientLeaves()
        {
            var match = StartFromHangar(true, MatchObjective.TDM, 60);
            var network = ProjectContext.Instance.Container.Resolve<NetworkService>();
            var joins = new List<short>();
            network.OnOpRespose += response => joins.Add(response.ReturnCode);
            var (state, _) = SpawnBotAndPlayer(match);
            var room = UnityEngine.Object.FindObjectOfType<Servers.BattleRoom>();

            room.DropConnections();
            Assert.True(PlayUntil(() => joins.Count > 0 && match.GetPlayerControlled() != null, 5), "rejoined");
            Assert.Equal(new short[] { 0 }, joins);
            Assert.Equal(1, network.PlayerId);
            var tick = state.SimulationTick;
            Assert.True(PlayUntil(() => state.SimulationTick > tick, 2), "the match goes on");

            // The connection error popup is not shown again while one is open (the code's own rule).
            room.Close();
            Assert.True(PlayUntil(() => Live<ErrorPopupViewModel>() != null || Live<HangarBattleViewModel>() != null, 10), "left the match");
            Assert.Equal(RoomHost.GameDoesNotExist, joins.Last());
            Live<ErrorPopupViewModel>()?.OkClicked();
            Assert.True(PlayUntil(() => Live<HangarBattleViewModel>() != null, 10), "back in the hangar");
        }
    }
}
