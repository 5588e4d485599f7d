/*
 * Bindable visibility flag behind IReconnectionPopup. The setter skips equal values, so bindings
 * are notified only when the value actually changes.
 */
using FullMetalMonsters.UI;
using UnityWeld.Binding;

namespace FullMetalMonsters.Popups
{
	[Binding]
	public class ReconnectionViewModel : ViewModelMonoBehaviour, IReconnectionPopup
	{
		private bool _isVisible;

		[Binding]
		public bool IsVisible
		{
			get { return _isVisible; }
			set
			{
				if (value == _isVisible) return;
				_isVisible = value;
				OnPropertyChanged("IsVisible");
			}
		}
	}
}
