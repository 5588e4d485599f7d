/*
 * Holds a hangar ability's description, hidden flag and icon for binding. SetIcon loads the icon
 * sprite through the resource factory and shows a transparent sprite while none is set.
 */
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
	[Binding]
	public class HangarAbilityViewModel : ViewModel
	{
		private FullMetalMonsters.Core.IResourceFactory _factory;
		public HangarAbilityViewModel(IResourceFactory factory)
		{
			_factory = factory;
		}

		[Binding]
		public bool IsHide
		{
			get { return _isHide; }
			set
			{
				if (_isHide == value)
				{
					return;
				}

				_isHide = value;
				OnPropertyChanged("IsHide");
			}
		}

		[Binding]
		public string Description
		{
			get { return _description; }
			set
			{
				if (_description == value)
				{
					return;
				}

				_description = value;
				OnPropertyChanged("Description");
			}
		}

		[Binding]
		public Sprite Icon
		{
			get { return _icon; }
			set
			{
				_icon = value;
				OnPropertyChanged("Icon");
			}
		}

		private Sprite _icon = TransparencySprite.Sprite;
		private bool _isHide = true;
		private string _iconPath;
		private string _description;
		public void SetIcon(string iconPath)
		{
			// Asking again for the path already set does nothing, so no second load starts.
			if (_iconPath == iconPath) return;
			
			_iconPath = iconPath;
			if (string.IsNullOrEmpty(_iconPath))
			{
				Icon = TransparencySprite.Sprite;
				return;
			}
			// The load runs asynchronously, with the transparent sprite as its fallback. Icon
			// changes only when the promise resolves.
			_factory.Instantiate<Sprite>(_iconPath, TransparencySprite.Sprite).Then(sprite => 
				Icon = sprite
			);
		}
	}
}
