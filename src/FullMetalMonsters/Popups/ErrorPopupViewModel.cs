/*
 * General popup with an extra bindable body text, which PopupsService sets before showing it.
 */
using UnityWeld.Binding;

namespace FullMetalMonsters.Popups
{
	[Binding]
	public class ErrorPopupViewModel : GeneralPopupViewModel, IErrorPopup
	{
		[Binding]
		public string Text { get; set; }
	}
}
