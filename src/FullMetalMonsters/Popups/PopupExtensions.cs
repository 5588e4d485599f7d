/*
 * Shortcut methods that open the shared error popup with fixed text ids, plus a helper for the
 * bad-connection overlay and a fake bonus. The four error-popup helpers share one static flag.
 * While any of them is open, a further call returns an already rejected promise instead of showing
 * a second popup. The flag is reset in Finally, whether the popup promise resolves or rejects.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.StoreActions;
using RSG;

namespace FullMetalMonsters.Popups
{
	public static class PopupExtensions  
	{
		public static IPromise<PopupButton> ShowConnectionErrorPopup(this IGeneralPopupService popupService)
		{
			if (_errorPopupOpened)
			{
				return Promise<PopupButton>.Rejected(new Exception("Already opened"));
			}

			_errorPopupOpened = true;
			var valueOut = popupService.ShowErrorPopup(
				"popup_connection_title",
				"popup_connection_text", 
				new Dictionary<PopupButton, string>
				{
					{PopupButton.Ok, "popup_connection_button"}
				});
			return valueOut.Finally(() =>
			{
				_errorPopupOpened = false;
			});
		}

		public static IPromise<PopupButton> ShowNewVersionPopup(this IGeneralPopupService popupService)
		{
			if (_errorPopupOpened)
			{
				return Promise<PopupButton>.Rejected(new Exception("Already opened"));
			}

			_errorPopupOpened = true;
			var valueOut = popupService.ShowErrorPopup(
				"popup_new_version_title",
				"popup_new_version_text", 
				new Dictionary<PopupButton, string>
				{
					{PopupButton.Ok, "popup_new_version_button"}
				});
			return valueOut.Finally(() =>
			{
				_errorPopupOpened = false;
			});
		}

		public static IPromise<PopupButton> ShowUnknownErrorPopup(this IGeneralPopupService popupService)
		{
			if (_errorPopupOpened)
			{
				return Promise<PopupButton>.Rejected(new Exception("Already opened"));
			}

			_errorPopupOpened = true;
			var valueOut = popupService.ShowErrorPopup(
				"popup_error_loading_title",
				"popup_error_loading_text", 
				new Dictionary<PopupButton, string>
				{
					{PopupButton.Ok, "popup_error_loading_button"}
				});
			return valueOut.Finally(() =>
			{
				_errorPopupOpened = false;
			});
		}

		public static IPromise ShowComingSoon(this IGeneralPopupService popupService, string titleLid = null)
		{
			if (_errorPopupOpened)
			{
				return Promise.Rejected(new Exception("Already opened"));
			}

			_errorPopupOpened = true;
			// This one also allows the Close button, with an empty caption. The chosen button is
			// then dropped and the result becomes a plain promise.
			return popupService.ShowErrorPopup(
				titleLid ?? "popup_comingsoon_title",
				"popup_comingsoon_text", 
				new Dictionary<PopupButton, string>
				{
					{PopupButton.Ok, "popup_comingsoon_button"},
					{PopupButton.Close, string.Empty}
				}).Finally(()=>{_errorPopupOpened = false;}).Then(button => Promise.Resolved());
		}

		public static void BadConnection(this IGeneralPopupService popupService, bool isVisible)
		{
			// Sets the overlay's visibility directly; no promise is involved and the flag is not
			// checked.
			popupService.GetBadConnection().IsVisible = isVisible;
		}
		
		public static IPromise TryShowFakeBonus(this IGeneralPopupService popups, PlayerProfile profile)
		{
			return Promise.Resolved();
		}

		/// <summary>
		/// Static, so it is shared by every caller no matter which popup service is passed in.
		/// </summary>
		private static bool _errorPopupOpened;
	}
}
