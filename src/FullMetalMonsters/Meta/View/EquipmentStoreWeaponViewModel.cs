/*
 * Mirrors the model's StoreWeapons into the bindable WeaponList, using the same in-place two-pass
 * sync as the dino weapon list. The sync reruns on enable and on StoreWeaponsCollectionChanged,
 * and OnDestroy unsubscribes and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityWeld.Binding;
using FullMetalMonsters.UI;
using System.Linq;
using FullMetalMonsters.Core;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class EquipmentStoreWeaponViewModel : ViewModelMonoBehaviour
    {
        private IHangarModel _model;

        [Inject]
        private void InjectDependencies(IHangarModel model)
        {
            _model = model;
            _model.StoreWeaponsCollectionChanged += UpdateStoreWeapons;
        }

        private void OnEnable()
        {
            UpdateStoreWeapons();
        }
        
        private void UpdateStoreWeapons()
        {
            // ToList takes a copy, so both passes work on a fixed snapshot of the store weapons.
            List<WeaponCardViewModel> updatedCollection = _model.StoreWeapons.ToList();
            for (int i = 0; i < WeaponList.Count;)
            {
                if (!updatedCollection.Contains(WeaponList[i]))
                {
                    WeaponList.RemoveAt(i);
                }
                else
                {
                    i++;
                }
            }

            // After this pass, WeaponList follows the snapshot's order. For example, snapshot
            // [X,Y] with view [Y]: X is not found ahead, so it is inserted at 0, giving [X,Y];
            // then Y matches at index 1.
            for (int i = 0; i < updatedCollection.Count; i++)
            {
                var weapon = updatedCollection[i];
                if (WeaponList.Count > i)
                {
                    var viewWeapon = WeaponList[i];
                    if (viewWeapon == weapon)
                    {
                        continue;
                    }

                    bool foundCurrent = false;
                    for (int k = i + 1; k < WeaponList.Count; k++)
                    {
                        viewWeapon = WeaponList[k];
                        if (viewWeapon == weapon)
                        {
                            WeaponList.RemoveAt(k);
                            WeaponList.Insert(i, viewWeapon);
                            foundCurrent = true;
                            break;
                        }
                    }
                    if (foundCurrent)
                    {
                        continue;
                    }
                }

                if (WeaponList.Count > i)
                {
                    WeaponList.Insert(i, weapon);
                }
                else
                {
                    WeaponList.Add(weapon);
                }
            }
        }

        /// <summary>
        /// Removes the handler that was added at injection.
        /// </summary>
        private void OnDestroy()
        {
            _model.StoreWeaponsCollectionChanged -= UpdateStoreWeapons;
            WeaponList.Clear();
        }
        
        [Binding]
        public ObservableList<WeaponCardViewModel> WeaponList { get; } = new ObservableList<WeaponCardViewModel>();
    }
}
