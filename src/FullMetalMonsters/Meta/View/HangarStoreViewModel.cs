/*
 * Keeps the bindable DinoCards list in step with the model's dinos, filtered by the active tab.
 * All shows every dino, Store shows those without a hangar entry, and Hangar shows those with one.
 * Tab buttons switch which DinoStoreTab is on and then refilter. Collection-change events and
 * OnEnable reapply the filter of whichever tab is on. The list is edited in place rather than
 * replaced: cards missing from the result are removed, then cards are moved or inserted until the
 * order matches.
 */
using System;
using System.Linq;
using FullMetalMonsters.Store;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class HangarStoreViewModel : ViewModelMonoBehaviour
    {
        [Binding]
        public ObservableList<DinoStoreCardView> DinoCards { get; } = new ObservableList<DinoStoreCardView>();

        private IHangarModel _model;

        public DinoStoreTab AllTab;
        public DinoStoreTab ShopTab;
        public DinoStoreTab GarageTab;

        [Inject]
        private void InjectDependencies(IHangarModel model)
        {
            _model = model;

            // Removed again in OnDestroy.
            _model.DinosCollectionChanged += UpdateStore;
        }

        private void OnEnable()
        {
            UpdateStore();
        }

        private void Awake()
        {
            // Awake turns on the All tab, so UpdateStore finds an active tab; if no tab is on,
            // UpdateStore changes nothing.
            OnAllButtonClick();
        }

        private void OnDestroy()
        {
            _model.DinosCollectionChanged -= UpdateStore;
        }

        private void SelectTab(DinoStoreTab tab)
        {
            // Exactly one tab ends up on and the other two off.
            AllTab.On = tab == AllTab;
            ShopTab.On = tab == ShopTab;
            GarageTab.On = tab == GarageTab;
        }

        [Binding]
        public void OnAllButtonClick()
        {
            SelectTab(AllTab);
            UpdateFieldsImpl(FilterType.All);
        }

        [Binding]
        public void OnShopButtonClick()    
        {
            SelectTab(ShopTab);
            UpdateFieldsImpl(FilterType.Store);
        }

        [Binding]
        public void OnGarageButtonClick()
        {
            SelectTab(GarageTab);
            UpdateFieldsImpl(FilterType.Hangar);
        }

        private void UpdateStore()
        {
            if (AllTab.On)
            {
                UpdateFieldsImpl(FilterType.All);
            }
            else if (ShopTab.On)
            {
                UpdateFieldsImpl(FilterType.Store);
            }
            else if(GarageTab.On)
            {
                UpdateFieldsImpl(FilterType.Hangar);
            }
        }
        private void UpdateFieldsImpl(FilterType filter)
        {
            var all = _model.Dinos.Where((u) =>
            {
                switch (filter)
                {
                    // Store means not yet owned (no hangar entry); Hangar means owned.
                    case FilterType.Store: return u.DinoPrice.Hangar == null;
                    case FilterType.Hangar: return u.DinoPrice.Hangar != null;
                    default: return true;
                }
            }).ToList();

            // First pass: remove cards not in the filtered result. The index advances only when a
            // card is kept, because RemoveAt shifts the next card into slot i.
            for (var i = 0; i < DinoCards.Count;)
            {
                if (!all.Contains(DinoCards[i]))
                {
                    DinoCards.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }

            // Second pass: walk the target order. With cards [A, C, B] and target [A, B, C]: index
            // 0 matches A; at index 1, B is found at 2 and moved to 1, giving [A, B, C]; index 2
            // matches C.
            for (var index = 0; index < all.Count; ++index)
            {
                var view = all[index];

                if (index < DinoCards.Count)
                {
                    var currentCard = DinoCards[index];
                    if (currentCard != view)
                    {
                        var found = false;
                        for (var j = index + 1; j < DinoCards.Count; ++j)
                        {
                            currentCard = DinoCards[j];
                            if (currentCard == view)
                            {
                                DinoCards.RemoveAt(j);
                                DinoCards.Insert(index, currentCard);
                                found = true;
                                break;
                            }
                        }

                        if (found)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        continue;
                    }
                }

                // A view not found at or after this index is new. It is inserted at the index, or
                // appended when the index is past the end.
                if (index < DinoCards.Count)
                {
                    DinoCards.Insert(index, view);
                }
                else
                {
                    DinoCards.Add(view);
                }
            }
        }
    }
}
