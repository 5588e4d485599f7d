/*
 * Bindable row of an icon, an optional number and a list of change strings, all refilled in one
 * call to Update.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;

namespace FullMetalMonsters.Popups
{
	[Binding]
	public class ParameterViewModel : ViewModel
	{
		private readonly IResourceFactory _resourceFactory;

		[Binding]
		public ObservableList<ParameterChange> Parameters { get; } = new ObservableList<ParameterChange>();

		public ParameterViewModel(IResourceFactory resourceFactory)
		{
			_resourceFactory = resourceFactory; 
		}

		[Binding]
		public Sprite Icon { get; set; }

		[Binding]
		public bool ValueVisible { get; set; }

		[Binding]
		public int Value { get; set; }

		/// <summary>
		/// Example: Update(path, 10, "+5", "-2") shows Value 10 and two change entries. Passing
		/// null for value hides the number but leaves the old Value in place.
		/// </summary>
		public void Update(string iconPath, int? value, params string[] valueChanges)
		{
			SetIcon(iconPath, sprite =>
			{
				Icon = sprite;
				OnPropertyChanged("Icon");
			});

			if( value.HasValue)
			{
				ValueVisible = true;
				Value = value.Value;
			}
			else
			{
				ValueVisible = false;
			}

			Parameters.Clear();
			foreach (var valueChange in valueChanges)
				Parameters.Add(new ParameterChange {ValueChange = valueChange});

			this.AllProperiesChange<ParameterViewModel>();
		}

		private void SetIcon(string path, Action<Sprite> call)
		{
			// The transparent sprite is applied at once so the previous icon is not left showing
			// while the new one loads; an empty path keeps the transparent one.
			call(TransparencySprite.Sprite);
			if(!string.IsNullOrEmpty(path))
			{
				_resourceFactory.Instantiate<Sprite>(path).Then(call);
			}
		}

		[Binding]
		public class ParameterChange : ViewModel
		{
			[Binding]
			public string ValueChange { get; set; }
		}
	}
}
