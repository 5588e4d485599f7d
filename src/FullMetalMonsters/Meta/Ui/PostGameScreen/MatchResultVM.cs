/*
 * Runs the post-game result screen. SetMatchResult stores the saved match, computes a provisional
 * win flag and picks an end-reason tip. Load then either leaves to the boot scene or obtains the
 * calculated battle result, from the local save or from the profile service. ResultReceived fills
 * both team lists, the personal stats and the reward totals. After the post-match ad step
 * resolves, it credits rewards to the profile and reports analytics. Flags make sure the server
 * request is sent at most once and that leaving runs only once.
 */
using System;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Matchmaking.Protocol;
using FullMetalMonsters.Meta.Protocol;
using static FullMetalMonsters.Meta.Protocol.ProfileService;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Sounds;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.Ui.PostGameScreen
{
	[Binding]
	public class MatchResultVM : ViewModelMonoBehaviour, IMatchResultViewModel
	{

		private Dispatcher _dispatcher;
		private ProfileServiceClient _profileService;
		private IProfileProvider _profileProvider;
		private IProtocolMetaProvider _metaProvider;
		private MatchResultSave _matchResult;
		private AnalyticsDataProvider _analytics;

		[Inject]
        ISoundManager _sounds;

		[Inject]
		private Advertisement.IAdManager _adsManager;
		
		/// <summary>
		/// Every bound setter below raises a change notification only when the value actually
		/// changes.
		/// </summary>
		private bool _isWin;
		private bool _isLose;
		private bool _requestSended;
		private bool _isFullReady;
		private string _endTip;
		private bool _isStatisticsVisible;
		private bool _isRewardsVisible;
		private bool _finishing;

		private bool _resultSetted;

		[Binding]
		public bool IsWin
		{
			get { return _isWin; }
			set
			{
				if (value == _isWin)
					return;

				_isWin = value;
				OnPropertyChanged(nameof(IsWin));
			}
		}
		
		[Binding]
		public bool IsLose
		{
			get { return _isLose; }
			set
			{
				if (value == _isLose)
					return;

				_isLose = value;
				OnPropertyChanged(nameof(IsLose));
			}
		}
		
		[Binding]
		public bool IsFullReady
		{
			get { return _isFullReady; }
			set
			{
				if (value == _isFullReady)
					return;

				_isFullReady = value;
				OnPropertyChanged(nameof(IsFullReady));
			}
		}
		
		[Binding]
		public string EndTip
		{
			get { return _endTip; }
			set
			{
				if (value == _endTip)
					return;

				_endTip = value;
				OnPropertyChanged(nameof(EndTip));
			}
		}
		
		[Binding]
		public bool IsStatisticsVisible
		{
			get { return _isStatisticsVisible; }
			set
			{
				if (value == _isStatisticsVisible)
					return;

				_isStatisticsVisible = value;
				OnPropertyChanged(nameof(IsStatisticsVisible));
			}
		}
		
		[Binding]
		public bool IsRewardsVisible
		{
			get { return _isRewardsVisible; }
			set
			{
				if (value == _isRewardsVisible)
					return;

				_isRewardsVisible = value;
				OnPropertyChanged(nameof(IsRewardsVisible));
			}
		}

		/// <summary>
		/// Null when the local player is not in the ally list, so the bound stats below fall back
		/// to an empty name or zero.
		/// </summary>
		public PlayerResultViewModel PersonalInfo => AllyTeam.FirstOrDefault(u=>u.PlayerId==_profileProvider.Profile.PlayerId);
		
		[Binding]
		public string PlayerName => PersonalInfo?.Name ?? String.Empty;
		
		[Binding]
		public int PlayerDeaths => PersonalInfo?.PlayerDeaths ?? default(int);
		
		[Binding]
		public int PlayerKills => PersonalInfo?.PlayerKills ?? default(int);
		
		[Binding]
		public int PlayerPosition => PersonalInfo?.TeamPlace ?? default(int);

		[Binding]
		public int PlayerDamage => PersonalInfo?.Damage ?? default(int);

		private int _playerPosition = 1;

		[Binding]
		public ObservableList<PlayerResultViewModel> AllyTeam { get; } =
			new ObservableList<PlayerResultViewModel>();

		[Binding]
		public ObservableList<PlayerResultViewModel> EnemyTeam { get; } =
			new ObservableList<PlayerResultViewModel>();

		/// <summary>
		/// These auto-properties do not notify on their own. UpdateReward raises the change events
		/// for them after writing them.
		/// </summary>
		[Binding]
		public int SoftCurrency { get; set; }
		
		[Binding]
		public int HardCurrency { get; set; }
		
		[Binding]
		public int ExpCurrency { get; set; }
		
		[Binding]
		public int SoftCurrencyVip { get; set; }
		
		[Binding]
		public int HardCurrencyVip { get; set; }
		
		[Binding]
		public int ExpCurrencyVip { get; set; }

		private CalculatedBattleResultDto _response;

		[Binding]
		public void LeaveToBoot()
		{
			// Guards against starting a second leave sequence.
			if(_finishing)
				return;
			// The shared win counter is cleared unless this result recorded a win.
			if (!_resultSetted)
			{
				_profileProvider.TemporaryData.WinCount = 0;
			}
			_sounds.ReleaseGameplayScene();
			LeaveToBootstrap.Execute()
				.Done(() => Destroy(gameObject));
			_finishing = true;
		}

		[Binding]
		public void SwitchToStatistics()
		{
			IsRewardsVisible = false;
			IsStatisticsVisible = true;
		}

		[Binding]
		public void SwitchToRewards()
		{
			IsRewardsVisible = true;
			IsStatisticsVisible = false;
		}
		
		[Inject]
		public void InjectParameters([Inject(Optional = true)] ProfileServiceClient profileservice, IProfileProvider profileProvider,IProtocolMetaProvider metaProvider , Dispatcher dispatcher, AnalyticsDataProvider analyticsDataProvider)
		{
			_dispatcher = dispatcher;
			_profileService = profileservice;
			_profileProvider = profileProvider;
			_metaProvider = metaProvider;
			_analytics = analyticsDataProvider;
		}

		public void SetMatchResult(MatchResultSave resultSave)
		{
			_matchResult = resultSave;
			var teamId = _matchResult.GetPlayerTeamId(_matchResult.LocalPlayerId);
			// Provisional value only. FillData recomputes the win flag from the server response.
			IsWin = teamId == _matchResult.MatchState.Result.WinnerTeam;
			IsLose = !IsWin;
			// A team counts as wiped out when each of its players has as many dead slots as
			// min(PilotsCount, Config.Count). For example, 3 pilots with 4 configured slots needs
			// 3 deaths. All returns true for a team with no players.
			if (_matchResult.MatchParameters.Players.Where(u => u.Team == 1)
				.All(u =>
				{
					return Mathf.Min(u.PilotsCount, u.Config.Count) ==
					       _matchResult.MatchState.PlayerScore.First(k => k.Key == u.Id).Value.DeadSlots.Count;
				}) ||
			    _matchResult.MatchParameters.Players.Where(u => u.Team == 2)
				    .All(u =>
				    {
					    return Mathf.Min(u.PilotsCount, u.Config.Count) ==
					           _matchResult.MatchState.PlayerScore.First(k => k.Key == u.Id).Value.DeadSlots.Count;
				    }))
			{
				EndTip = "battleend_type_1"; // Останов флота
			}
			else if (_matchResult.MatchState.TeamScores.Any(u => u.Value.Score == 0))
			{
				EndTip = "battleend_type_2"; // 0 очков
			}
			else
			{
				EndTip = "battleend_type_3"; // Достигнут время
			}
		}

		public IPromise Load()
		{  
			// Returns a resolved promise at once. The result request and any leave continue
			// asynchronously.
			if (CanSendRequest())
			{
				SendRequest();
			}
			else
			{
				LeaveToBoot();
			}
			return Promise.Resolved();
		}
		
		 private bool CanSendRequest(){
			return _profileService != null && _profileProvider != null && _matchResult != null && _metaProvider != null;
		} 

		private void ResultReceived(CalculatedBattleResultDto response)
		{
			UpdateResult(response);
			
			// The win counter below is updated immediately, while crediting rewards and sending
			// analytics wait for the ad step and read the stored _response.
			_adsManager.ShowPostMatchReward(response)
				.Done(() =>
				{
					ProcessReward(_response);
					_analytics.OnMatchFinished(_matchResult.MatchParameters,
						_matchResult.MatchState,_matchResult.LocalPlayerId,_matchResult.IsAlive,
						AnalyticsDataProvider.MatchFinishReason.finished, _response);
				});

			if (IsWin)
			{
				_profileProvider.TemporaryData.WinCount++;
				_resultSetted = true;
			}
		}

		private void SendRequest()
		{
			SceneManager.LoadScene("Meta");
			if (CanSendRequest())
			{
				// Offline matches and matches with an empty MatchId skip the result request and
				// leave directly.
				if (!_matchResult.IsOnline || _matchResult.MatchParameters.MatchId == "")
				{
					LeaveToBoot();
					return;
				}
				// Local matches use the precomputed result instead of calling the service, and
				// leave when none was stored.
				if (_matchResult.IsLocal)
				{
					if(_matchResult.LocalMatchResult!=null)
						ResultReceived(_matchResult.LocalMatchResult);
					else
						LeaveToBoot();
				}
				else if (!_requestSended)
				{
					// The success callback forwards to ResultReceived. Both the failure callback
					// and Catch log the exception and leave to boot.
					_profileService.BattleResultAsync(new BattleRequestDto {BattleId = _matchResult.MatchParameters.MatchId}, _metaProvider.GetMetadata())
						.Handle(_dispatcher, _profileService, (CalculatedBattleResultDto response, Grpc.Core.Metadata meta) =>
						{
							ResultReceived(response);
						}, (Exception e, Grpc.Core.Metadata meta) =>
						{
							Debug.LogException(e);
							LeaveToBoot();
						}).Catch((Exception e)=>
						{
							Debug.LogException(e);
							LeaveToBoot();
						}).Done();

					// Set right after issuing the call, so a repeated SendRequest does not send a
					// second request.
					_requestSended = true;
				}
			}
		}

		public void UpdateResult(CalculatedBattleResultDto response)
		{
			_response = response;
			FillData(response);
		}

		private CalculatedPlayerResultDto GetPlayerResult(CalculatedBattleResultDto response)
		{
			var myProfile = _profileProvider.Profile;
			// Throws if the response has no entry for the profile's player id.
			return response.Results.First(u => u.PlayerId == myProfile.PlayerId);
		}
		
		private void ProcessReward(CalculatedBattleResultDto response)
		{
			var myProfile = _profileProvider.Profile;
			var result = GetPlayerResult(response);
			foreach (var reward in result.TotalReward)
			{
				myProfile.AddCurrency(reward.CurrencyId, reward.Count);
				// The level is read after each currency is added, so analytics sees the level
				// including experience just granted. The profile update is triggered once, after
				// all rewards.
				var playerLevel = myProfile.GetLvl();
				_analytics.OnCurrencyChanged(reward.CurrencyId, AnalyticsDataProvider.CurrencySpentReason.battle_reward, "battle_reward", reward.Count, "match_result", playerLevel);
			}
			_profileProvider.TriggerUpdate();
		}
		private void FillData(CalculatedBattleResultDto response)
		{
			var profile = _profileProvider.Profile;
			var playerUid = profile.PlayerId;
			var playerResult = response.Results.First(u => u.PlayerId == playerUid);
			// Team ids arrive as strings and are parsed to integers before they are compared.
			var playerTeam = int.Parse(playerResult.TeamId);

			var winTeam = int.Parse(response.WinTeam);
			IsWin = winTeam == playerTeam;
			IsLose = !IsWin;

			AllyTeam.Clear();
			EnemyTeam.Clear();

			// Sorting before splitting keeps each team list in place order. For example, places 3,
			// 1, 2 end up listed as 1, 2, 3 within each team.
			var results = response.Results.Select(CreatePersonalInfo).OrderBy(u=>u.TeamPlace);
			foreach (var personalInfo in results)
			{
				personalInfo.IsSelected = personalInfo.PlayerId == playerUid;
				if (personalInfo.TeamId == playerTeam)
				{
					AllyTeam.Add(personalInfo);
				}
				else
				{
					EnemyTeam.Add(personalInfo);
				}
			}

			// Runs after the lists are filled, because PersonalInfo searches AllyTeam.
			UpdatePersonalInfo(playerResult);
			UpdateReward(playerResult);

			IsFullReady = true;
			SwitchToRewards();
			this.AllProperiesChange();
		}

		private void UpdateReward(CalculatedPlayerResultDto playerResult)
		{
			// Totals are reset so that repeated calls don't accumulate. The VIP values are
			// recomputed from the totals below rather than reset.
			HardCurrency = ExpCurrency = SoftCurrency = default(int);
			foreach (var reward in playerResult.TotalReward)
			{
				switch (reward.CurrencyId)
				{
					case "ID_SOFT_CURRENCY":
						SoftCurrency+=reward.Count;
						break;
					case "ID_HARD_CURRENCY":
						HardCurrency+=reward.Count;
						break;
					case "ID_PRIMARY_EXP":
						ExpCurrency+=reward.Count;
						break;
					default:
						Debug.LogWarning("Unknown reward " + reward.CurrencyId);
						break;
				}
			}

			// VIP amounts are 1.5 times the base, truncated toward zero. For example, 101 soft
			// currency becomes 151.
			SoftCurrencyVip = (int)(SoftCurrency*1.5f);
			HardCurrencyVip = (int)(HardCurrency*1.5f);
			ExpCurrencyVip = (int)(ExpCurrency*1.5f);
			
			OnPropertyChanged(nameof(SoftCurrency));
			OnPropertyChanged(nameof(HardCurrency));
			OnPropertyChanged(nameof(ExpCurrency));
			
			OnPropertyChanged(nameof(SoftCurrencyVip));
			OnPropertyChanged(nameof(HardCurrencyVip));
			OnPropertyChanged(nameof(ExpCurrencyVip));
		}
		
		private PlayerResultViewModel CreatePersonalInfo(CalculatedPlayerResultDto playerResult)
		{
			// The server player id is mapped to the match player's Id, which keys PlayerScore.
			// Deaths are the count of that player's dead slots.
			var player = _matchResult.MatchParameters.Players.First(u => u.PlayerId == playerResult.PlayerId);
			var photonId = player.Id;
			var deaths=_matchResult.MatchState.PlayerScore.First(u=>u.Key==photonId).Value.DeadSlots.Count;
			return new PlayerResultViewModel(playerResult.PlayerId)
			{
				Damage = playerResult.TotalDamage,
				CapturedPoints = playerResult.CapturedPoints,
				TeamPlace = playerResult.TeamPlace,
				Name = playerResult.Nickname,
				PlayerKills = playerResult.TotalKills,
				PlayerDeaths = deaths,
				TeamId = int.Parse(playerResult.TeamId),
				Level=playerResult.Level
			};
		}

		private void UpdatePersonalInfo(CalculatedPlayerResultDto playerResult)
		{
			OnPropertyChanged(nameof(PlayerName));
			OnPropertyChanged(nameof(PlayerDeaths));
			OnPropertyChanged(nameof(PlayerKills));
			OnPropertyChanged(nameof(PlayerPosition));
			OnPropertyChanged(nameof(PlayerDamage));
		}
	}

	/// <summary>
	/// Holds one row of the results table, keyed by the server player id.
	/// </summary>
	[Binding]
	public class PlayerResultViewModel : ViewModel
	{
		private int _playerDeaths;
		private int _playerKills;
		private string _name;
		private int _damage;
		private int _teamPlace;

		private int _capturedPoints;
		private int _teamId;

		private int _level;

		public string PlayerId { get; }

		private bool _isSelected;

		[Binding]
		public string Name
		{
			get { return _name; }
			set
			{
				if (value == _name)
					return;

				_name = value;
				OnPropertyChanged(nameof(Name));
			}
		}

		[Binding]
		public int PlayerDeaths
		{
			get { return _playerDeaths; }
			set
			{
				if (value == _playerDeaths)
					return;

				_playerDeaths = value;
				OnPropertyChanged(nameof(PlayerDeaths));
			}
		}

		[Binding]
		public int PlayerKills
		{
			get { return _playerKills; }
			set
			{
				if (value == _playerKills)
					return;

				_playerKills = value;
				OnPropertyChanged(nameof(PlayerKills));
			}
		}

		[Binding]
		public int Damage
		{
			get { return _damage; }
			set
			{
				if (value == _damage)
					return;

				_damage = value;
				OnPropertyChanged(nameof(Damage));
			}
		}

		[Binding]
		public int TeamPlace
		{
			get { return _teamPlace; }
			set
			{
				if (value == _teamPlace)
					return;

				_teamPlace = value;
				OnPropertyChanged(nameof(TeamPlace));
			}
		}
		
		[Binding]
		public int CapturedPoints
		{
			get { return _capturedPoints; }
			set
			{
				if (value == _capturedPoints)
					return;

				_capturedPoints = value;
				OnPropertyChanged(nameof(CapturedPoints));
			}
		}
		
		[Binding]
		public int TeamId
		{
			get { return _teamId; }
			set
			{
				if (value == _teamId)
					return;

				_teamId = value;
				OnPropertyChanged(nameof(TeamId));
			}
		}

		[Binding]
		public int Level
		{
			get { return _level; }
			set
			{
				if (value == _level)
					return;

				_level = value;
				OnPropertyChanged(nameof(Level));
			}
		}

		[Binding]
		public bool IsWithColor => TeamPlace%2!=0;

		[Binding]
		public bool IsSelected
		{
			get { return _isSelected; }
			set
			{
				if (value == _isSelected)
					return;

				_isSelected = value;
				OnPropertyChanged(nameof(IsSelected));
			}
		}

		public PlayerResultViewModel(string playerId)
		{
			PlayerId = playerId;
		}
	}
}
