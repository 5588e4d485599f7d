/*
 * Keeps the bindable WeaponList in step with the hangar model's DinoWeapons. It edits the list in
 * place instead of replacing it, so bound views receive individual removals, moves and insertions.
 * It resyncs on enable and whenever the model raises DinoWeaponsCollectionChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using FullMetalMonsters.Core;
using UnityWeld.Binding;
using FullMetalMonsters.UI;

namespace FullMetalMonsters.Meta.View
{
    [Binding]
    public class EquipmentDinoWeaponViewModel : ViewModelMonoBehaviour
    {
        private IHangarModel _hangarModel;

        [Inject]
        private void InjectDependencies(IHangarModel model)
        {
            _hangarModel = model;
            _hangarModel.DinoWeaponsCollectionChanged += UpdateCollection;
        }

        private void OnEnable()
        {
            UpdateCollection();
        }
        
        /// <summary>
        /// Works in two passes. The first drops each card missing from the model's list, advancing
        /// i only when nothing was removed. The second follows the model's order: it keeps a card
        /// already at position i, pulls it forward if it sits later, or inserts it. For example,
        /// view [A,B,C] and model [C,A]: the first pass leaves [A,C]; at i=0, C is found at index 1
        /// and moved, giving [C,A]; at i=1, A already matches.
        /// </summary>
        private void UpdateCollection()
        {
            List<WeaponCardViewModel> updatedCollection = _hangarModel.DinoWeapons;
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

            for (int i = 0; i < updatedCollection.Count; i++)
            {
                var hangarWeapon = updatedCollection[i];
                if (WeaponList.Count > i)
                {
                    var viewWeapon = WeaponList[i];
                    if (viewWeapon == hangarWeapon)
                    {
                        continue;
                    }

                    bool foundCurrent = false;
                    for (int k = i + 1; k < WeaponList.Count; k++)
                    {
                        viewWeapon = WeaponList[k];
                        if (viewWeapon == hangarWeapon)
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
                    WeaponList.Insert(i, hangarWeapon);
                }
                else
                {
                    WeaponList.Add(hangarWeapon);
                }
            }
        }
        
        [Binding]
        public ObservableList<WeaponCardViewModel> WeaponList { get; } = new ObservableList<WeaponCardViewModel>();
    }
}
