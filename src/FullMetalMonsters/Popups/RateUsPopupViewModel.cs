/*
 * Star-rating popup. Clicking a star sets the rating and refreshes every star binding. Ok sends
 * the player to a configured link or to a feedback flow depending on the rating, and Cancel or
 * back closes the popup. Each outcome is reported to analytics and resolves the promise from Show,
 * with true for Ok and false for Cancel.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.UI;
using RSG;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
	[Binding]
	public class RateUsPopupViewModel : ViewModelMonoBehaviour
	{
		[Inject]
		private ConfigService _configService;
		
		[Inject]
		private IProfileProvider _profileProvider;
		
		[Inject]
		private AnalyticsDataProvider _analyticsDataProvider;
		
		/// <summary>
		/// Starts at five, or at the inspector value, and is not reset between shows.
		/// </summary>
		[SerializeField]
		private int _stars = 5;

		private Promise<bool> _visiblePromise;
		private System.IDisposable _busSubscription;

		/// <summary>
		/// Star N lights when the rating is at least N; after ClickStar3, stars 1 to 3 are on and
		/// stars 4 and 5 are off.
		/// </summary>
		[Binding]
		public bool IsStar1 => _stars > 0;
		
		[Binding]
		public bool IsStar2 => _stars > 1;
		
		[Binding]
		public bool IsStar3 => _stars > 2;
		
		[Binding]
		public bool IsStar4 => _stars > 3;
		
		[Binding]
		public bool IsStar5 => _stars > 4;

		[Binding]
		public void ClickStar1()
		{
			_stars = 1;
			this.AllProperiesChange<RateUsPopupViewModel>();
		}
		
		[Binding]
		public void ClickStar2()
		{
			_stars = 2;
			this.AllProperiesChange<RateUsPopupViewModel>();
		}
		
		[Binding]
		public void ClickStar3()
		{
			_stars = 3;
			this.AllProperiesChange<RateUsPopupViewModel>();
		}
		
		[Binding]
		public void ClickStar4()
		{
			_stars = 4;
			this.AllProperiesChange<RateUsPopupViewModel>();
		}
		
		[Binding]
		public void ClickStar5()
		{
			_stars = 5;
			this.AllProperiesChange<RateUsPopupViewModel>();
		}
		
		[Binding]
		public void Cancel()
		{
			_analyticsDataProvider.OnRateUs(string.Empty, "closed");
			Finish(false);
		}

		private void Finish(bool result)
		{
			gameObject.SetActive(false);
			var p = _visiblePromise;
			_visiblePromise = null;
			p.Resolve(result);
		}

		[Binding]
		public bool IsOkEnabled => _stars > 0;

		[Binding]
		public void Ok()
		{
			// Only a full five stars opens the configured link; any lower rating goes to the
			// feedback flow.
			if (_stars > 4)
			{
				var link = _configService.Get<DesignVariableConfigData>("RateUsCommunityLink").Value;
				Debug.Log($"Open RateUsCommunityLink {link}");
				Application.OpenURL(link);
				_analyticsDataProvider.OnRateUs(string.Empty, "yes");
			}
			else
			{
				FeedbackButtonViewModel.OnFeedback(_configService, _profileProvider);
				_analyticsDataProvider.OnRateUs(string.Empty, "no");
			}

			Finish(true);
		}
		public IPromise<bool> Show()
		{
			gameObject.SetActive(true);
			// A second Show while one is pending returns the same promise rather than a new one.
			return _visiblePromise ?? (_visiblePromise = new Promise<bool>());
		}
		
		private void OnDestroy()
		{
			_busSubscription.Dispose();
		}

		[Inject]
		private void InjectSignalBus(ISignalBus bus)
		{
			_busSubscription = bus.Subscribe<PopupsBackProcessEvent>(ProcessBack);
		}

		private bool ProcessBack(PopupsBackProcessEvent ev)
		{
			// Back is claimed only while a Show is pending, and it then acts like Cancel.
			if(_visiblePromise == null)
				return false;

			Cancel();
			return true;
		}
	}
}
