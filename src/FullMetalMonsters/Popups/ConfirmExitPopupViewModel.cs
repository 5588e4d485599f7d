/*
 * Exit-confirmation popup whose bound buttons either quit the application or just hide the popup.
 * It subscribes to the popup back event on injection and disposes that subscription on destroy.
 */
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
	[Binding]
	public class ConfirmExitPopupViewModel : ViewModelMonoBehaviour
	{
		[Binding]
		public void Quit()
		{
			Core.Utils.QuitApplication();
		}

		[Binding]
		public void Cancel()
		{
			gameObject.SetActive(false);
		}

		public void Show()
		{
			gameObject.SetActive(true);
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

		/// <summary>
		/// Claims the back event only while the popup is active in the hierarchy, and back then
		/// quits rather than cancelling.
		/// </summary>
		private bool ProcessBack(PopupsBackProcessEvent ev)
		{
			if(!gameObject.activeInHierarchy)
				return false;
			Quit();
			return true;
		}

		private System.IDisposable _busSubscription;
	}
}
