/*
 * Popup entry point that resolves each popup from the container on demand and returns the promise
 * that popup gives back when shown. The error, bad-connection and reconnection popups are cached
 * after their first resolve. It also turns an Escape key press into back events: open popups get
 * the first chance, and the hangar gets it only if no popup handled it.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Social;
using RSG;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Popups
{
	public class PopupsService : MonoBehaviour, IGeneralPopupService
	{
		public Transform Transform => gameObject.transform;

		public IPromise<PopupButton> ShowErrorPopup(string titleLid, string textLid, Dictionary<PopupButton, string> buttons)
		{
			// Title and text are passed through unchanged, and the call to Show replaces the
			// previous button set.
			var valueOut = _errorPopup ?? (_errorPopup = _diContainer.Resolve<IErrorPopup>());
			valueOut.Title = titleLid;
			valueOut.Text = textLid;
			return valueOut.Show(buttons);
		}

		public IPromise ShowUpgradeConflict(EntityInstance itemToUpgrade, MetaUIViewModel metaUi)
		{
			// Requires at least one running upgrade timer. The item of the first timer is shown
			// alongside itemToUpgrade.
			EntityInstance itemUpgrading = _profileProvider.Profile.GetItemByUid(_profileProvider.Profile.UpgradesTimers[0].ItemUid);
			return _diContainer.Resolve<IUpgradeConflictPopup>().Show(itemUpgrading, itemToUpgrade, metaUi);
		}

		public IPromise ShowYouDeadPopup(float time)
		{
			return _diContainer.Resolve<IYouDeadPopup>().Show(time);
		}

		public IBadConnectionPopup GetBadConnection()
		{
			return _badConnection ?? (_badConnection = _diContainer.Resolve<IBadConnectionPopup>());
		}

		public IReconnectionPopup GetReconnection()
		{
			return _reconnectionPopup ?? (_reconnectionPopup = _diContainer.Resolve<IReconnectionPopup>());
		}

		public IPromise<bool> ShowLoadCloudProfile(PlayerProfile localProfile, PlayerProfile cloudProfile)
		{
			return _diContainer.Resolve<ProfileConnectionConflictPopup>().Show(localProfile, cloudProfile);
		}

		public IPromise ShowProfileSyncRequested()
		{
			// _lastShowingSyncTime starts at float.MinValue, so the first request is never
			// throttled. Example with the default of 30: if the popup was shown at 100 s, a
			// request at 120 s gives dt 20 and resolves at once with no popup, while a request at
			// 131 s shows it again.
			var dt = Time.unscaledTime - _lastShowingSyncTime;
			var minTime = _configService.GetDesignFloat("MinTimeToShowSyncProfileNeeded", 30f);
			// A connected player is never asked, and the time is recorded only when the popup is
			// actually shown.
			if (_socialConnection.IsConnected || dt < minTime)
			{
				return Promise.Resolved();
			}

			_lastShowingSyncTime = Time.unscaledTime;
			var popup = Utils.TryToResolve<RequestProfileConnectionPopup>();
			return popup.Show();
		}

		public IPromise ShowOfferPopup(OfferInfo offerInfo, bool forceShow)
		{
			return _diContainer.Resolve<OfferScreenPopup>().Show(offerInfo, forceShow);
		}

		public IPromise ShowFakeBonus()
		{
			return _diContainer.Resolve<BonusPopup>().Show();
		}

		public IPromise<bool> ShowRateUs()
		{
			return _diContainer.Resolve<RateUsPopupViewModel>().Show();
		}

		public IPromise<IAdReward> ShowAdReward(IAdsInfo info, IEnumerable<IAdReward> availableRewards)
		{
			return _diContainer.Resolve<VideoAdsPopup>().Show(info, availableRewards);
		}
		
		public void ShowQuitPopup()
		{
			_diContainer.Resolve<ConfirmExitPopupViewModel>().Show();
		}
		
		[Inject]
		private DiContainer _diContainer;

		[Inject]
		private IProfileProvider _profileProvider;

		[Inject]
		private ISocialConnection _socialConnection;

		[Inject]
		private ConfigService _configService;

		private ISignalBus _bus;

		private IErrorPopup _errorPopup;

		private IUpgradeConflictPopup _upgradeConflictPopup;

		private IBadConnectionPopup _badConnection;

		private IReconnectionPopup _reconnectionPopup;

		private float _lastShowingSyncTime = float.MinValue;

		private readonly CompositeDisposable _disposable = new CompositeDisposable();

		[Inject]
		private void InjectSignals(ISignalBus bus)
		{
			_bus = bus;
			_disposable.Add(_bus.Subscribe<KeyPressedEvent>(OnKeyPressed));
		}

		private bool OnKeyPressed(KeyPressedEvent ev)
		{
			// The || short-circuits, so HangarBackProcessEvent is raised only when the popup event
			// reports false. Any key other than Escape returns false without raising either event.
			return ev.Button == KeyCode.Escape && (_bus.RaiseEvent(new PopupsBackProcessEvent()) || _bus.RaiseEvent(new HangarBackProcessEvent()));
		}

		private void OnDestroy()
		{
			_disposable.Dispose();
		}
	}
}
