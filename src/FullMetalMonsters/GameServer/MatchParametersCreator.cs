/*
 * Builds the MatchParameters for one match from configs, player profiles and matchmaking data. It
 * picks a map and an objective, using the requested ones when found and random ones otherwise, and
 * adds each real player. It then fills empty seats up to preferredPlayers with bots. These come
 * from a tutorial preset chosen by fewest battles, or from a matchmaking preset chosen by the
 * first player's rating group, or are copies of the first player when no such presets or groups
 * exist. Last, every player without a team is given one and logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Matchmaking.Protocol; 
using FullMetalMonsters.Meta.Shared;


namespace FullMetalMonsters.GameServer
{
	public static class MatchParametersCreator
	{
		public static MatchParameters Create(string id, string locationId, int? preferredPlayers, MatchObjective? mode,
			Dictionary<string, EntityWithId> mapsConfig, Dictionary<string, EntityWithId> config,
			Dictionary<byte, PlayerProfile> playerProfiles, IMatchLogger logger, List<CandidateInfoDto> mmUsers, bool tutorialBotGame, string configHash)
		{
			var matchParameters = new MatchParameters
			{
				ConfigHash = configHash
			};

			// Starts at 0 so the free-team search in non-team modes begins at team 1.
			byte currentTeam = 0;
			matchParameters.MatchId = id;
			matchParameters.Players.Clear();
			var maps = new List<MapServerConfig>();
			foreach (var entity in mapsConfig.Values)
				maps.Add(entity as MapServerConfig);

			// One generator serves every random choice in this call: map, objective, preset index,
			// bot dinos, weapons and names.
			System.Random rn = new System.Random();
			MapServerConfig map = null;
			if (!string.IsNullOrEmpty(locationId))
				map = maps.Find(conf => conf.Id == locationId);
			// Falls back to a random map when locationId is empty or names no map.
			if (map == null)
                map = maps[rn.Next(0, maps.Count)];
			MatchObjectiveConfig objective = null;
			
			// Endless has no objective config of its own: it borrows the map's FFA presets and
			// uses a fixed config with no countdown and 99999 for every time limit.
			if (mode != null && mode == MatchObjective.Endless)
			{
				objective = new MatchObjectiveConfig
				{
					Mode = MatchObjective.Endless,
					Presets = map.ObjectivesConfig.Find((conf) => conf.Mode == MatchObjective.FFA).Presets
				};

				matchParameters.MatchConfig = new MatchConfigData
				{
					Objective = MatchObjective.Endless,
					Countdown = 0,
					MatchDuration = 99999,
					TimeToWinByAllEnemiesDead = 99999,
					TimeToWinByEmptyTeam = 99999
				};
			}
			else
			{
				if (mode != null)
					objective = map.ObjectivesConfig.Find((conf) => conf.Mode == mode);
				// Reached when no mode was requested or the map has no objective for it.
				if (objective == null)
					objective = map.ObjectivesConfig[rn.Next(0, map.ObjectivesConfig.Count)];
				// Takes the first config entry whose MatchConfigData objective matches; First
				// throws InvalidOperationException if none does.
				var modeConfig = config.Values.First((el => (el as MatchConfigData)?.Objective == objective.Mode)) as MatchConfigData;
				matchParameters.MatchConfig = modeConfig;
			}
			
			// Index into the chosen objective's presets, so 4 presets give 0 to 3.
			matchParameters.MapPresentIndex = (byte)rn.Next(0, objective.Presets.Count);
			matchParameters.MatchLocation = map.Id;
			matchParameters.MatchType = MatchType.Network;

			// Next free player slot id (actor numbers start at 1); bots continue numbering from here after the real players.
			int playerIDStart = 1;
			foreach (var player in playerProfiles)
			{
				// Team and rating come from the matchmaking entry with the same PlayerId.
				var mmPlayer = mmUsers.Find((pl) => pl.PlayerId == player.Value.PlayerId);
				// The match loadout is the hangar followed by every storage dino.
				var playerConfig = new List<DinoInstance>();
				playerConfig.AddRange(player.Value.Hangar);
				playerConfig.AddRange(player.Value.Storage.Dinos);

				matchParameters.Players.Add(new MatchPlayer
				{
					PlayerType = PlayerType.Network,
					Id = player.Key,
					Team = (byte)mmPlayer.Team,
					Config = playerConfig,
					PlayerId = player.Value.PlayerId,
					Rating = mmPlayer.HangarPower,
					PilotsCount = (byte)player.Value.GetCurrency("ID_PILOTS_COUNT"),
					UserName = player.Value.Nickname
				});
				playerIDStart++;
			}


			var botPresets = new List<TutorialBotMatchPreset>();
			foreach (var entity in config.Values.Where(el => el is TutorialBotMatchPreset))
				botPresets.Add(entity as TutorialBotMatchPreset);
			var orderedBotPresets = new List<TutorialBotMatchPreset>();
			foreach (var preset in botPresets)
				if (preset is TutorialBotMatchPreset)
					orderedBotPresets.Add(preset);
			// Ascending by MaxGameIndex, so the First below picks the lowest preset that still
			// covers the players.
			orderedBotPresets.Sort((a, b) => { return a.MaxGameIndex.CompareTo(b.MaxGameIndex); });
			if (tutorialBotGame)
			{
				logger.InfoFormat("Tutorial Bot Game Approved");
				// The least experienced player decides the preset.
				int minBattles = playerProfiles.First().Value.BattlesCount;
				foreach (var prof in playerProfiles)
				{
					if (prof.Value.BattlesCount < minBattles)
						minBattles = prof.Value.BattlesCount;
				}
				// Example: with a minimum of 3 battles and presets at MaxGameIndex 0, 2 and 5, the
				// checks are 1>=3 false, then 3>=3 true, so the preset at 2 is chosen.
				var selected =
					orderedBotPresets.First(el => el.MaxGameIndex + 1 >= minBattles);
				
				// The tutorial preset is stored even when no bots are added.
				matchParameters.BotPreset = selected;
				if (preferredPlayers != null && playerProfiles.Count < preferredPlayers)
				{
					logger.InfoFormat("Tutorial Adding Bots");
					GenerateRandomUsers(preferredPlayers, playerProfiles, selected, rn, matchParameters, playerIDStart);
				}
			}
			else
			{
				var botMMPresets = new List<MMBotMatchPreset>();
				foreach (var entity in config.Values.Where(el => el is MMBotMatchPreset))
					botMMPresets.Add(entity as MMBotMatchPreset);
				var orderedBotMMPresets = new List<MMBotMatchPreset>();
				foreach (var preset in botMMPresets)
					if (preset is MMBotMatchPreset pre)
						orderedBotMMPresets.Add(pre);

				var mmGroups = new List<MMGroupConfigData>();
				foreach (var entity in config)
				{
					if (entity.Value is MMGroupConfigData mmG)
						mmGroups.Add(mmG);
				}

				// Without any matchmaking bot preset or group, bots copy the first player instead.
				if (orderedBotMMPresets.Count == 0 || mmGroups.Count == 0)
				{
					logger.InfoFormat("Player Copy Bots");
					var pl = matchParameters.Players.First();
					if (preferredPlayers != null && playerProfiles.Count < preferredPlayers)
						for (int i = 0; i < preferredPlayers - playerProfiles.Count; i++)
						{
							matchParameters.Players.Add(new MatchPlayer()
							{
								PlayerType = PlayerType.Bot,
								Id = (byte)playerIDStart,
								Config = pl.Config,
								PlayerId = Guid.NewGuid().ToString(),
								PilotsCount = pl.PilotsCount,
								RererencePlayerId = pl.PlayerId,
								Rating = pl.Rating,
								UserName = "Rider " + (rn.Next(1, 15000) * 2 + 1)
							});
							playerIDStart++;
						}
				}
				else
				{
					// Grouping uses the Rating of the first profile's matchmaking entry, not its
					// HangarPower.
					var hangarPower = mmUsers
						.Find((el) => el.PlayerId == playerProfiles.First().Value.PlayerId).Rating;
					// Group bounds are inclusive at both ends; the first group whose range holds
					// the rating is used.
					var mmGroupId = mmGroups
						.Find((el) => el.MinPower <= hangarPower && hangarPower <= el.MaxPower).Id;

					var selectedPreset = orderedBotMMPresets.Find((el) => el.MMGroupId == mmGroupId);
					matchParameters.BotPreset = selectedPreset;
					logger.InfoFormat("Preset Bots {0}|{1}", preferredPlayers, selectedPreset.Id);
					GenerateRandomUsers(preferredPlayers, playerProfiles, selectedPreset, rn, matchParameters, playerIDStart);
				}
			}

			foreach (var player in matchParameters.Players)
			{
				if (player.Team == 0)
				{
					// Team modes put each new player into the smaller of teams 1 and 2, with ties
					// going to team 1: 2 vs 2 gives 1, 3 vs 2 gives 2.
					if (matchParameters.MatchConfig.Objective == MatchObjective.TDM ||
					    matchParameters.MatchConfig.Objective == MatchObjective.DOM)
					{
						int team1Players = matchParameters.Players.FindAll((pl) => pl.Team == 1).Count;
						int team2Players = matchParameters.Players.FindAll((pl) => pl.Team == 2).Count;
						currentTeam = (byte) (team1Players > team2Players ? 2 : 1);
					}
					else
					{
						// Other modes give every unassigned player its own new team number, past the
						// teams matchmaking already gave.
						do currentTeam++; while (matchParameters.Players.Exists(pl => pl.Team == currentTeam));
					}

					player.Team = currentTeam;
				}
				else
				{
					logger.InfoFormat("Team from mm {0}", player.Team);
				}

				logger.InfoFormat("Added player ID = {0} | Team {1}", player.Id, player.Team);
			}

			return matchParameters;
		}

		/// <summary>
		/// Adds preferredPlayers minus the real player count as bots, with ids from botGen upward
		/// and PilotsCount dinos each; nothing is added when that difference is zero or less or
		/// preferredPlayers is null.
		/// </summary>
		private static void GenerateRandomUsers(int? preferredPlayers, Dictionary<byte, PlayerProfile> playerProfiles, BotMatchPreset preset,
			System.Random rn, MatchParameters parameter, int botGen)
		{
			for (int i = 0; i < preferredPlayers - playerProfiles.Count; i++)
			{
				var config = new List<DinoInstance>();
				for (int p = 0; p < preset.PilotsCount; p++)
				{
					DinoConfigData dino = null;
					// Repicks while the dino already appears MaxSameDino times, but only when the
					// pool has at least MaxSameDino entries and some dino is still below the limit,
					// so the pool cannot loop forever on this limit.
					do
					{
						dino = preset.BotAvailableDinosData[rn.Next(0, preset.BotAvailableDinosData.Count)];
					} while (preset.BotAvailableDinosData.Count >= preset.MaxSameDino &&
					         preset.BotAvailableDinosData.Exists((d) => config.FindAll((el) => (object)el.Data == (object)d).Count < preset.MaxSameDino) &&
					         config.FindAll((el) => (object)el.Data == (object)dino).Count >= preset.MaxSameDino);
					// One weapon per dino slot, picked at random among pool weapons of that slot
					// type; null marks a slot with no matching weapon.
					var weapons = dino.WeaponSlots.ConvertAll((SlotType ws) =>
					{
						var weps = preset.BotAvailableWeaponsData.FindAll((WeaponConfigData wep) => wep.SlotType == ws);
						if (weps.Count > 0)
							return weps[rn.Next(0, weps.Count)];
						else
							return null;
					});

					config.Add(new DinoInstance
					{
						Data = dino,
						DataId = dino.Id,
						Uid = Guid.NewGuid().ToString(),
						Weapons = weapons.ConvertAll((wep) =>
						{
							// A null weapon stays null so slot positions still line up with the
							// dino's WeaponSlots.
							if (wep == null)
								return null;
							else
								return new WeaponInstance
								{
									Data = wep,
									DataId = wep.Id,
									Uid = Guid.NewGuid().ToString()
								};
						})
					});
				}

				// rn.Next(1, 15000) yields 1 to 14999, so bot names end in an odd number from 3 to
				// 29999.
				parameter.Players.Add(new MatchPlayer()
				{
					PlayerType = PlayerType.Bot,
					Id = (byte)botGen,
					Config = config,
					PlayerId = Guid.NewGuid().ToString(),
					RererencePlayerId = null,
					PilotsCount = (byte)preset.PilotsCount,
					Rating = 0,
					UserName = "Rider " + (rn.Next(1, 15000) * 2 + 1)
				});
				botGen++;
			}
		}
	}
}
