/*
 * Zenject installer that creates the popup root from a Resources prefab at install time. It binds
 * each popup to its own prefab, instantiated under the root's transform when first resolved.
 * Single bindings are created once and reused, so state such as a pending promise carries over
 * between shows; transient bindings give a fresh popup object on every resolve. Prefab paths are
 * serialized fields, so values set in the inspector replace the defaults shown here.
 */
using FullMetalMonsters.Meta.StoreActions;
using FullMetalMonsters.Social;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Popups
{
	public class PopupsInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			// NonLazy makes the root exist immediately, and the other bindings depend on it
			// because their UnderTransform lambdas resolve IGeneralPopupService to find their
			// parent.
			Container.Bind<IGeneralPopupService>().FromComponentInNewPrefabResource(_canvasServicePath).AsSingle()
				.NonLazy();

			BindPopup<ConfirmExitPopupViewModel>(_confirmExitPopup);

			// Transient: each resolve instantiates another copy of the prefab under the root.
			Container.Bind<RequestProfileConnectionPopup>().FromComponentInNewPrefabResource(_requestProfileSyncPopup)
				.UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsTransient();

			// Bound by interface, so the prefab must carry a component that implements
			// IErrorPopup.
			BindPopup<IErrorPopup>(_errorsPopupPrefab);
			BindPopup<IUpgradeConflictPopup>(_upgradeConflictPopupPrefab);

			Container.Bind<IYouDeadPopup>().FromComponentInNewPrefabResource(_youDeadPopup)
				.UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsSingle();

			Container.Bind<ProfileConnectionConflictPopup>().FromComponentInNewPrefabResource(_saveSyncConflictPopup)
				.UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsSingle();

			Container.Bind<IReconnectionPopup>().FromComponentInNewPrefabResource(_reconnectionPopup)
				.UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsSingle();

			Container.Bind<IBadConnectionPopup>().FromComponentInNewPrefabResource(_badConnectionPopup)
				.UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsSingle();

			BindPopup<BonusPopup>(_bonusPopup);
			BindPopup<RateUsPopupViewModel>(_rateUsPopup);
			
			Container.Bind<OfferScreenPopup>().FromComponentInNewPrefabResource(_offerPopup)
				.UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsTransient();
			
			Container.Bind<VideoAdsPopup>().FromComponentInNewPrefabResource(_videoRewardPopup)
				.UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsTransient();
		}

		/// <summary>
		/// Shorthand for a single instance from a prefab, parented under the popup root.
		/// </summary>
		private void BindPopup<T>(string path)
		{
			Container.Bind<T>().FromComponentInNewPrefabResource(path).UnderTransform(ctx => ctx.Container.Resolve<IGeneralPopupService>().Transform).AsSingle();
		}

		[SerializeField]
		private string _canvasServicePath = "Popups/Root";

		[SerializeField]
		private string _errorsPopupPrefab = "Popups/ErrorPopup";
 

		[SerializeField]
		private string _upgradeConflictPopupPrefab = "Popups/UpgradeConflictPopup";

		[SerializeField]
		private string _badConnectionPopup = "Popups/BadConnection";

		[SerializeField]
		private string _reconnectionPopup = "Popups/Reconnect";

		[SerializeField]
		private string _youDeadPopup = "Popups/YouDeadPopup";

		[SerializeField]
		private string _saveSyncConflictPopup = "Popups/SaveSyncConflictPopup";

		[SerializeField]
		private string _offerPopup = "Popups/OfferPopup";

		[SerializeField]
		private string _bonusPopup = "Popups/BonusPopup";
		
		[SerializeField]
		private string _rateUsPopup = "Popups/RateUsPopup";
		
		[SerializeField]
		private string _videoRewardPopup = "Popups/VideoAdsRewardPopup";

		[SerializeField]
		private string _confirmExitPopup = "Popups/ConfirmExitPopup";

		[SerializeField]
		private string _requestProfileSyncPopup = "Popups/RequestProfileSyncPopup";
	}
}
