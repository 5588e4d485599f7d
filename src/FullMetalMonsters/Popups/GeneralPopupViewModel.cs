/*
 * Data-bound popup with up to three buttons; which buttons appear, and their captions, come from
 * the dictionary passed to Show. Show activates the object and returns a promise. A button click,
 * or a back event while a promise is pending, hides the popup and resolves that promise with the
 * chosen button.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Social;
using FullMetalMonsters.UI;
using RSG;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Popups
{
	[Binding]
	public class GeneralPopupViewModel : ViewModelMonoBehaviour, IGeneralPopup
	{
		[Binding]
		public string Title { get; set; }

		[Binding]
		public bool IsCloseButtonVisible => _buttons.ContainsKey(PopupButton.Close);

		[Binding]
		public void CloseClicked()
		{
			FinishWith(PopupButton.Close);
		}

		[Binding]
		public bool IsCancelButtonVisible => _buttons.ContainsKey(PopupButton.Cancel);

		/// <summary>
		/// A missing key gives an empty caption instead of a KeyNotFoundException.
		/// </summary>
		[Binding]
		public string CancelButtonText => _buttons.ContainsKey(PopupButton.Cancel) ? _buttons[PopupButton.Cancel] : string.Empty;

		[Binding]
		public void CancelClicked()
		{
			FinishWith(PopupButton.Cancel);
		}

		[Binding]
		public bool IsOkButtonVisible => _buttons.ContainsKey(PopupButton.Ok);

		[Binding]
		public string OkButtonText => _buttons.ContainsKey(PopupButton.Ok) ? _buttons[PopupButton.Ok] : string.Empty;

		[Binding]
		public void OkClicked()
		{
			FinishWith(PopupButton.Ok);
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
		/// Returns false when nothing is pending, so the back event can be handled elsewhere.
		/// </summary>
		private bool ProcessBack(PopupsBackProcessEvent ev)
		{
			if(_resolvePromise == null)
				return false;

			FinishWith(PopupButton.Close);
			return true;
		}

		protected virtual void FinishWith(PopupButton popupButton)
		{
			gameObject.SetActive(false);
			if(_resolvePromise != null)
			{
				// The field is cleared before Resolve, so a handler that calls Show again from the
				// resolution keeps its fresh promise instead of having it wiped afterwards.
				var localP = _resolvePromise;
				_resolvePromise = null;
				localP.Resolve(popupButton);
			}
			else
			{
				// Finishing with no pending Show throws, for example on a second click after the
				// popup has already closed.
				throw new Exception("Popup invalid state");
			}
		}

		public IPromise<PopupButton> Show(Dictionary<PopupButton, string> buttons)
		{
			_buttons = buttons;

			// Every bound property is refreshed, since button visibility and captions all depend
			// on the new dictionary.
			this.AllProperiesChange<GeneralPopupViewModel>();
			gameObject.SetActive(true);

			return _resolvePromise = new Promise<PopupButton>();
		}

		private Dictionary<PopupButton, string> _buttons = new Dictionary<PopupButton, string>();
		private IDisposable _busSubscription;
		private Promise<PopupButton> _resolvePromise;
	}
}
