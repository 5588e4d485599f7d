/*
 * A MonoBehaviour base for UnityWeld view models. It provides change notification and an injected
 * resource factory for loading sprites. OnDestroy disconnects every binding beneath the object.
 */
using System;
using System.ComponentModel;
using FullMetalMonsters.Core;
using JetBrains.Annotations;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
	public abstract class ViewModelMonoBehaviour : MonoBehaviour, IViewModel
	{
		public IResourceFactory Factory
		{
			get
			{
				return _factory;
			}
		}

		[Inject]
		private IResourceFactory _factory;
		
		public event PropertyChangedEventHandler PropertyChanged;
		[NotifyPropertyChangedInvocator]
		public void OnPropertyChanged(string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		protected void LoadIconOrTransparency(string path, Action<Sprite> call)
		{
			LoadIconOrTransparency(path, (sprite, outPath) =>
			{
				call.Invoke(sprite);
			});
		}

		/// <summary>
		/// Calls back right away with the transparent sprite, then again once the load finishes. An
		/// empty path stops after the first call.
		/// </summary>
		protected void LoadIconOrTransparency(string path, Action<Sprite, string> call)
		{
			call.Invoke(TransparencySprite.Sprite, path);
			if (!string.IsNullOrEmpty(path))
			{
				_factory.Instantiate<Sprite>(path, TransparencySprite.Sprite).Then(sprite =>
				{
					// Unity's overloaded null check skips the callback if this component was
					// destroyed while loading.
					if (this != null)
					{
						call.Invoke(sprite, path);
					}
				});
			}
		}

		private void OnDestroy()
		{
            // Passing true also includes bindings on inactive children.
            var bindings = GetComponentsInChildren<AbstractMemberBinding>(true);
            foreach (var binding in bindings)
            {
                binding.Disconnect();
            }
        }
	}
}
