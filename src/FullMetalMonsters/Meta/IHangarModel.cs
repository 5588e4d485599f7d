/*
 * Hangar selection state: dino cards, weapon cards, the selected dino's weapons, store weapons and
 * the current weapon slot, with a separate change event for each collection and selection. Only
 * SelectedDino is settable, StoreWeapons is an IEnumerable while the other collections are Lists,
 * and Update takes no arguments.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Meta.View;

namespace FullMetalMonsters.Meta
{
    public interface IHangarModel
    {
        event Action DinosCollectionChanged;
        event Action WeaponsCollectionChanged;
        event Action DinoWeaponsCollectionChanged;
        event Action StoreWeaponsCollectionChanged;
        event Action DinoChanged;
        event Action DinoWeaponChanged;
        event Action StoreWeaponChanged;

        List<DinoStoreCardView> Dinos { get; }
        DinoStoreCardView SelectedDino { get; set; }
        List<WeaponCardViewModel> Weapons { get; }
        WeaponCardViewModel SelectedDinoWeapon { get; }
        WeaponCardViewModel SelectedStoreWeapon { get; }
        List<WeaponCardViewModel> DinoWeapons { get; }
        IEnumerable<WeaponCardViewModel> StoreWeapons { get; }
        int CurrentWeaponSlot { get; }

        void Update();
    }

}
