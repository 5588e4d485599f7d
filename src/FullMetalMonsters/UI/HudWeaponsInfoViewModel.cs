/*
 * Shows one pooled weapon indicator for each equipped weapon. SetWeapons walks the equipment slots
 * and fills a view through GetView for each non-null slot, spawning from the pool as needed.
 * SetViewCount then despawns any surplus from the end, and Clear despawns them all.
 */
using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;
using UnityWeld.Binding;
using Zenject;

namespace FullMetalMonsters.UI
{
    [Binding]
    public class HudWeaponsInfoViewModel : HudAbilitesViewModel, IHudWeaponsView
    {
        [Inject]
        private HudWeaponViewModel.Pool _pool;

        private List<HudWeaponViewModel> Weapons { get; } = new List<HudWeaponViewModel>();

        private HudWeaponViewModel GetView(int index)
        {
            // Spawns until the index exists. SetWeapons asks for indexes in ascending order, so
            // each of its calls adds at most one view.
            while (Weapons.Count <= index)
            {
                var view = _pool.Spawn();
                view.gameObject.SetActive(true);
                Weapons.Add(view);
            }

            return Weapons[index];
        }

        private void SetViewCount(int count)
        {
            while (Weapons.Count > count)
            {
                int toRemove = Weapons.Count - 1;
                // Deactivated before going back to the pool, undoing the SetActive(true) done at
                // spawn.
                Weapons[toRemove].gameObject.SetActive(false);
                _pool.Despawn(Weapons[toRemove]);
                Weapons.RemoveAt(Weapons.Count - 1);
            }
        }

        public void SetWeapons(PlayerWeapons weapons)
        {
            // Counts only non-null slots, so views stay packed: slots [A, null, B] use views 0 and
            // 1.
            int index = 0;
            for (int i = 0; i < weapons.EquipmentSlots.Count; i++)
            {
                Weapon w = weapons.EquipmentSlots[i];
                if (w != null)
                {
                    HudWeaponViewModel view = GetView(index++);
                    var shootingTimer = w.ShootingTimer;
                    view.IsWeaponReloading = shootingTimer.IsInReload;
                    // If the quotient before the subtraction is 0.25, the bar reads 0.75.
                    view.ReloadingProgressBar = 1f - shootingTimer.ReloadTime / 30f / shootingTimer._configData.ReloadTime;
                    // Shows the ammo count unless a reload is running on a weapon without
                    // continuous reload, in which case it shows 0.
                    view.AmmoCount = shootingTimer._configData.ContinuousReload || !shootingTimer.IsInReload
                        ? shootingTimer.Ammo
                        : 0;
                    view.AmmoProgressBar = shootingTimer.AmmoProgress;
                    view.IsArrowActive = false;
                    view.IsInRange = !w.IsShootingLocked();

                    view.SetPosition(w.Model.Root.position);
                }
            }

            SetViewCount(index);
        }

        public void Clear()
        {
            SetViewCount(0);
        }
    }
}
