/*
 * Keeps dino and weapon card view models in step with the store's price lists and tracks three
 * linked selections: a dino, one of its weapon slots, and a store weapon that fits that slot.
 * Every profile refresh goes through the same path, whether it comes from the constructor, the
 * `ProfileUpdated` event or `Update`. It first reconciles `Dinos` and then `Weapons` in place, and
 * afterwards restores the dino selection by instance Uid. Selection cascades from the dino setter
 * to `UpdateDinoWeapons`, then to `SelectedDinoWeapon`, and finally to `SelectedStoreWeapon`,
 * raising change events along the way. Card clicks feed back into the same setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Store;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Meta
{
	internal class HangarModel : IHangarModel, IDisposable
	{
		public event Action DinosCollectionChanged;
		public event Action DinoChanged;

		public event Action WeaponsCollectionChanged;

		public event Action DinoWeaponChanged;
		public event Action StoreWeaponsCollectionChanged;
		public event Action StoreWeaponChanged;

		public event Action DinoWeaponsCollectionChanged;

		public DinoStoreCardView SelectedDino
		{
			get => _selectedDino;
			set
			{
				// Reassigning the same card returns early without refreshing weapons, which is why
				// `ProfileUpdated` does that refresh explicitly in its last branch.
				if (_selectedDino == value)
				{
					return;
				}

				if (_selectedDino != null) _selectedDino.IsSelect = false;
				_selectedDino = value;
				if (_selectedDino != null) _selectedDino.IsSelect = true;

				DinoChanged.SafeInvoke();

				UpdateDinoWeapons();
			}
		}

		public WeaponCardViewModel SelectedDinoWeapon
		{
			get => _selectedWeapon;
			set
			{
				// Unlike the dino setter, the events below fire and the store choice is recomputed
				// even when the same card is assigned again, because the store list depends on the
				// current slot.
				if (_selectedWeapon != value)
				{
					if (_selectedWeapon != null) _selectedWeapon.IsSelected = false;
					_selectedWeapon = value;
					if (_selectedWeapon != null) _selectedWeapon.IsSelected = true;
				}

				DinoWeaponChanged.SafeInvoke();
				
				// Keeps the store card that is already selected if it still fits the slot;
				// otherwise it picks the first fitting card, or null if none fits.
				SelectedStoreWeapon = StoreWeapons.FirstOrDefault(u=>u.IsSelected) ?? StoreWeapons.FirstOrDefault();
				StoreWeaponsCollectionChanged.SafeInvoke();
			}
		}

		public WeaponCardViewModel SelectedStoreWeapon
		{
			get => _selectedStoreWeapon;
			private set
			{
				if (_selectedStoreWeapon != value)
				{
					if (_selectedStoreWeapon != null) _selectedStoreWeapon.IsSelected = false;
					_selectedStoreWeapon = value;
					if (_selectedStoreWeapon != null) _selectedStoreWeapon.IsSelected = true;
				}

				StoreWeaponChanged.SafeInvoke();
			}
		}

		public IEnumerable<WeaponCardViewModel> StoreWeapons
		{
			get
			{
				// `slot` is the selected slot's flag mask. A weapon is listed when it is not owned
				// (`Hangar` is null) and its `SlotType` shares at least one bit with the mask; for
				// example, mask 0b011 with type 0b010 qualifies.
				var slot = SelectedDino.DinoPrice.Item.WeaponSlots[DinoWeapons.IndexOf(SelectedDinoWeapon)];
				foreach (var storeWeapon in Weapons)
				{
					if (storeWeapon.WeaponPrice.Hangar == null && (slot & storeWeapon.WeaponPrice.Item.SlotType) != 0)
					{
						yield return storeWeapon;
					}
				}
			}
		}

		public List<DinoStoreCardView> Dinos { get; } = new List<DinoStoreCardView>();

		public List<WeaponCardViewModel> Weapons { get; } = new List<WeaponCardViewModel>();

		/// <summary>
		/// Gives -1 when the selected weapon is not among the dino's slots.
		/// </summary>
		public int CurrentWeaponSlot => DinoWeapons.IndexOf(SelectedDinoWeapon);

		public List<WeaponCardViewModel> DinoWeapons { get; private set; } =
			new List<WeaponCardViewModel>();

		public HangarModel(ConfigService config, IStoreService storeService, IProfileProvider profileProvider,
			IResourceFactory factory, ITimeProvider timeProvider)
		{
			_config = config;
			_storeService = storeService;
			_profileProvider = profileProvider;
			_factory = factory;
			_timeProvider = timeProvider;
			_profileProvider.ProfileUpdated += ProfileUpdated;
			// Runs once right after subscribing, so the lists and selections exist before the
			// first event arrives.
			ProfileUpdated(_profileProvider.Profile);
		}

		public void Dispose()
		{
			_profileProvider.ProfileUpdated -= ProfileUpdated;
			Dinos.ForEach(u => u.Dispose());
			Dinos.Clear();
		}

		public void Update()
		{
			ProfileUpdated(_profileProvider.Profile);
		}

		private void ProfileUpdated(PlayerProfile profile)
		{
			UpdateDinos();
			UpdateWeapons();

			// A selection is matched across refreshes by instance Uid rather than by card
			// reference, since a refresh can replace card objects.
			if (SelectedDino == null || Dinos.Find(u => u.DinoPrice.GetInstance().Uid == SelectedDino.DinoPrice.GetInstance().Uid) == null)
			{
				SelectDefaultDino();
			}
			else if (Dinos.Find(u => u.DinoPrice.GetInstance().Uid == SelectedDino.DinoPrice.GetInstance().Uid) !=
			         SelectedDino)
			{
				// The same dino is now represented by a different card object, so that card
				// becomes the selection.
				SelectedDino = Dinos.Find(u => u.DinoPrice.GetInstance().Uid == SelectedDino.DinoPrice.GetInstance().Uid);
			}
			else
			{
				// The card is unchanged, and the setter would return early, so the dino
				// notification and weapon rebuild are triggered by hand.
				DinoChanged.SafeInvoke();
				UpdateDinoWeapons();
			}
		}

		#region Provate

		private readonly FullMetalMonsters.Configs.ConfigService _config;
		private readonly IStoreService _storeService;
		private readonly IProfileProvider _profileProvider;
		private readonly IResourceFactory _factory;
		private readonly ITimeProvider _timeProvider;

		private DinoStoreCardView _selectedDino;

		private WeaponCardViewModel _selectedWeapon;

		private WeaponCardViewModel _selectedStoreWeapon;

		/// <summary>
		/// Removes and disposes the cards whose price has disappeared, then walks the prices in
		/// order. At each position it reuses a matching card, pulls a later matching card forward,
		/// or creates a new one, so `Weapons` ends up in the same order as `prices`. For example,
		/// cards [A,B,C] with prices [C,A] first become [A,C], then C moves to the front to give
		/// [C,A], and the change event fires.
		/// </summary>
		private void UpdateWeapons()
		{
			var changed = false;

			var prices = _storeService.GetWeaponPrices(FilterType.All);

			Utils.RemoveAll(Weapons, u => !prices.Contains(u.WeaponPrice), model => model.Dispose());

			for (var i = 0; i < prices.Count; i++)
			{
				var price = prices[i];
				if (Weapons.Count > i)
				{
					var card = Weapons[i];
					if (card.WeaponPrice == price)
					{
						card.UpdateCard(price, price.GetInstance().GetData().IsLight());

						continue;
					}

					var found = false;
					for (int k = i + 1; k < Weapons.Count; k++)
					{
						card = Weapons[k];
						if (card.WeaponPrice == price)
						{
							Weapons.RemoveAt(k);
							Weapons.Insert(i, card);
							card.UpdateCard(price, price.GetInstance().GetData().IsLight());
							found = true;
							break;
						}
					}

					if (found)
					{
						changed = true;
						continue;
					}
				}

				changed = true;

				var model = new WeaponCardViewModel(_factory, _config, _timeProvider, _profileProvider, price, price.GetInstance().GetData().IsLight());
				// Clicks on owned weapons (with a `Hangar`) go to the hangar handler, and clicks
				// on unowned weapons go to the store handler.
				if (price.Hangar != null)
				{
					model.cardClick += OnWeaponCardClick;
				}
				else
				{
					model.cardClick += OnStoreWeaponCardClick;
				}

				if (Weapons.Count > i)
				{
					Weapons.Insert(i, model);
				}
				else
				{
					Weapons.Add(model);
				}
			}

			if (changed) WeaponsCollectionChanged.SafeInvoke();
		}

		private void UpdateDinoWeapons()
		{
			// Records the selected slot's position before the list is replaced, so the selection
			// can be restored by index.
			var index = DinoWeapons.FindIndex(u => u.IsSelected);

			// Builds one card per weapon slot of the selected dino. An empty slot gets a new
			// placeholder card, which is marked light unless the slot is Large; its click selects
			// slot `k`, captured by the closure.
			DinoWeapons = SelectedDino.DinoPrice.GetInstance().Weapons.Select(u =>
					u == null ? null : _storeService.GetPrice(u))
				.Select((price,k) =>
				{
					WeaponCardViewModel model;

					if (price == null)
					{
						model = new WeaponCardViewModel(_factory, _config, _timeProvider, _profileProvider, null,
							SelectedDino.DinoPrice.GetInstance().GetData().WeaponSlots[k] != SlotType.Large);

						model.cardClick += entity =>
						{
							OnNullWeaponCardClick(k);
						};
					}
					else
					{
						// Reuses the card already held in `Weapons`, so the selection state and
						// click handlers are shared with the main list.
						model = Weapons.Find(u => u.WeaponPrice == price);
						if (model == null)
						{
							Debug.LogWarning("Null Card for exist weapon");
							model = new WeaponCardViewModel(_factory, _config, _timeProvider, _profileProvider, price, price.GetInstance().GetData().IsLight());
							if (price.Hangar != null)
							{
								model.cardClick += OnWeaponCardClick;
							}
							else
							{
								model.cardClick += OnStoreWeaponCardClick;
							}
						}
					}

					return model;
				}).ToList();
			
			DinoWeaponsCollectionChanged.SafeInvoke();

			// The slot to select is chosen in order of preference: a card already flagged as
			// selected, then the previously selected index, then the first slot.
			var current = DinoWeapons.FirstOrDefault(u => u.IsSelected);
			if (current == null && index >= 0 && index < DinoWeapons.Count)
			{
				current = DinoWeapons[index];
			}

			if (current == null)
			{
				current = DinoWeapons.First();
			}
			
			SelectedDinoWeapon = current;
		}

		private void UpdateStoreWeapons()
		{
			StoreWeaponsCollectionChanged.SafeInvoke();
		}

		private void OnNullWeaponCardClick(int index)
		{
			SelectedDinoWeapon = DinoWeapons[index];
		}

		private void OnStoreWeaponCardClick(IStoreWeaponEntity instance)
		{
			// Materializes the lazy `StoreWeapons` sequence once before searching it.
			var storeWeapons = StoreWeapons.ToList();
			SelectedStoreWeapon = storeWeapons.FirstOrDefault(u => u.WeaponPrice == instance);
		}

		private void OnWeaponCardClick(IStoreWeaponEntity instance)
		{
			WeaponCardViewModel model;

			// An owned weapon mounted on the current dino selects its slot. Otherwise, if it fits
			// the current slot, it is selected as the store candidate.
			if ((model = DinoWeapons.Find(u => u.WeaponPrice == instance)) != null)
			{
				SelectedDinoWeapon = model;
				return;
			}

			if ((model = StoreWeapons.FirstOrDefault(u => u.WeaponPrice == instance)) != null)
			{
				SelectedStoreWeapon = model;
				return;
			}

			Debug.LogWarning("What a weapon it is?");
		}

		/// <summary>
		/// Uses the same in-place reconciliation as `UpdateWeapons`, refreshing reused cards with
		/// the current profile and subscribing each new card's click to dino selection.
		/// </summary>
		private void UpdateDinos()
		{
			var changed = false;

			var prices = _storeService.GetDinoPrices(FilterType.All);

			Utils.RemoveAll(Dinos, u => !prices.Contains(u.DinoPrice), model => model.Dispose());

			for (var i = 0; i < prices.Count; i++)
			{
				var price = prices[i];
				if (Dinos.Count > i)
				{
					var card = Dinos[i];
					if (card.DinoPrice == price)
					{
						card.UpdateCard(price, _profileProvider.Profile);
						continue;
					}

					var found = false;
					for (int k = i + 1; k < Dinos.Count; k++)
					{
						card = Dinos[k];
						if (card.DinoPrice == price)
						{
							Dinos.RemoveAt(k);
							Dinos.Insert(i, card);
							card.UpdateCard(price, _profileProvider.Profile);
							found = true;
							break;
						}
					}

					if (found)
					{
						changed = true;
						continue;
					}
				}

				changed = true;

				var model = new DinoStoreCardView(price, _profileProvider.Profile, _factory, _timeProvider);
				model.OnButtonClick += OnDinoCardClick;
				if (Dinos.Count > i)
				{
					Dinos.Insert(i, model);
				}
				else
				{
					Dinos.Add(model);
				}
			}

			if (changed) DinosCollectionChanged.SafeInvoke();
		}

		private void OnDinoCardClick(DinoInstance instance)
		{
			SelectedDino = Dinos.Find(u => u.DinoPrice.GetInstance() == instance);
		}

		private void SelectDefaultDino()
		{
			// The default selection is the first owned dino card, meaning the first one whose
			// price has a `Hangar`.
			OnDinoCardClick(Dinos.Find(u => u.DinoPrice.Hangar != null)?.DinoPrice?.Hangar);
		}
		#endregion
	}
}
