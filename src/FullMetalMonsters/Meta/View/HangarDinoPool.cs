/*
 * Caches hangar models per dino instance, so switching dinos reuses an existing Player instead of
 * building a new one. Get finds or spawns an entry, shows it, and hides every other pooled entry
 * by moving their objects between the Corpse and HangarInvisible layers. Spawn builds a model
 * under the spawn transform and passes it back through Add once its loading promise resolves.
 * Return hides pooled models and destroys unknown ones, and Dispose destroys all the models still
 * held.
 */
using System;
using System.Collections.Generic;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;

namespace FullMetalMonsters.Meta.View
{
    internal class HangarDinoPool : IDisposable
    {
        /// <summary>
        /// One cached model: the dino it was built for, its Player, a copy of the weapon list it
        /// was built with, and whether it is currently shown.
        /// </summary>
        private class PoolInstance
        {
            public DinoInstance      Dino;
            public Player            Player;
            public List<WeaponInstance> Weapons = new List<WeaponInstance>();
            public bool              Visible;

            /// <summary>
            /// Only objects already on the opposite layer are moved. Showing turns HangarInvisible
            /// into Corpse and hiding does the reverse, so other layers are left alone.
            /// </summary>
            public void SetVisiblity(bool value)
            {
                if (value)
                {
                    SetLayerRecursively(Player.gameObject, LayerMask.NameToLayer("Corpse"),
                                        LayerMask.NameToLayer("HangarInvisible"));
                }
                else
                {
                    SetLayerRecursively(Player.gameObject, LayerMask.NameToLayer("HangarInvisible"),
                                        LayerMask.NameToLayer("Corpse"));
                }
                Visible = value;
            }
        }

        private readonly PlayerBuilder      _playerBuilder;
        private readonly Transform          _spawnTransform;
        private readonly List<PoolInstance> _pool;
        private readonly int                _maxSize;

        public HangarDinoPool(int maxSize, PlayerBuilder playerBuilder, Transform spawnTransform)
        {
            _maxSize        = maxSize;
            _playerBuilder  = playerBuilder;
            _spawnTransform = spawnTransform;
            _pool           = new List<PoolInstance>(_maxSize);
        }

        /// <summary>
        /// Stores a player for a dino, destroying any different player already stored for it. It
        /// then remaps the hierarchy's Default and Collision layers to Corpse or HangarInvisible,
        /// based on the entry's visibility.
        /// </summary>
        private Player Add(DinoInstance instance, Player player)
        {
            var entry = _pool.Find(u => u.Dino == instance);
            if (entry != null)
            {
                if (entry.Player != player)
                {
                    entry.Player.SafeDestroy();
                }
                entry.Player = player;
            }
            else
            {
                // Evicts from the front of the list, where the oldest entries are, while the count
                // is above _maxSize.
                while (_pool.Count > _maxSize)
                {
                    _pool[0].Player.SafeDestroy();
                    _pool.RemoveAt(0);
                }
                // The weapon list is copied, so later edits to the dino's own list show up as a
                // difference in Get.
                _pool.Add(entry = new PoolInstance
                                  {
                                      Dino = instance,
                                      Player = player,
                                      Visible = true,
                                      Weapons = new List<WeaponInstance>(instance.Weapons)
                                  });
            }

            if (entry.Visible)
            {
                SetLayerRecursively(player.gameObject, LayerMask.NameToLayer("Corpse"),
                                    LayerMask.NameToLayer("Default"));
                SetLayerRecursively(player.gameObject, LayerMask.NameToLayer("Corpse"),
                                    LayerMask.NameToLayer("Collision"));
            }
            else
            {
                SetLayerRecursively(player.gameObject, LayerMask.NameToLayer("HangarInvisible"),
                                    LayerMask.NameToLayer("Default"));
                SetLayerRecursively(player.gameObject, LayerMask.NameToLayer("HangarInvisible"),
                                    LayerMask.NameToLayer("Collision"));
            }
            
            return entry.Player;
        }

        public Player Get(DinoInstance instance)
        {
            var selected = _pool.Find(u => u.Dino == instance);
            if (selected == null) return Add(instance, Spawn(instance));
            // A changed loadout means the cached model is stale. A new one is spawned and Add
            // swaps it into this same entry, so selected.Player below is the new model.
            if (!Equals(selected.Weapons, instance.Weapons))
            {
                selected.Weapons.Clear();
                selected.Weapons.AddRange(instance.Weapons);
                var spawned = Spawn(instance);
                Add(instance, spawned);
            }

            selected.SetVisiblity(true);

            selected.Player.transform.Reset();

            foreach (var u in _pool)
            {
                if (u == selected) continue;
                u.SetVisiblity(false);
            }

            return selected.Player;
        }

        /// <summary>
        /// Compares element by element with the != operator, so order matters; lists of different
        /// length are unequal.
        /// </summary>
        private bool Equals(IList<WeaponInstance> f, IList<WeaponInstance> s)
        {
            if (f.Count != s.Count) return false;
            for (var i = 0; i < f.Count; i++)
            {
                if (f[i]  != s[i]) return false;
            }

            return true;
        }

        private Player Spawn(DinoInstance instance)
        {
            var player = _playerBuilder.SpawnPlayer(instance, Vector3.zero, Quaternion.identity);
            player.ClearAbilities();
            player.transform.SetParent(_spawnTransform);
            // Loading may finish after Get has returned. Add runs again then to reapply layers to
            // the loaded hierarchy, and because the player is the same it is kept rather than
            // destroyed.
            player.LoadingPromise?.Then(() =>
            {
                Add(instance, player);
            });
            return player;
        }

        /// <summary>
        /// A pooled player stays cached but hidden; a player not in the pool is destroyed.
        /// </summary>
        public void Return(Player player)
        {
            var selected = _pool.Find(u => u.Player == player);
            if (selected != null)
            {
                selected.SetVisiblity(false);
            }
            else
            {
                player.SafeDestroy();
            }
        }

        /// <summary>
        /// Depth-first walk that relabels only the objects whose layer equals oldLayer.
        /// </summary>
        private static void SetLayerRecursively(GameObject go, int layer, int oldLayer)
        {
            if (go.layer == oldLayer)
            {
                go.layer = layer;
            }

            for (var i = 0; i < go.transform.childCount; i++)
            {
                SetLayerRecursively(go.transform.GetChild(i).gameObject, layer, oldLayer);
            }
        }
        
        /// <summary>
        /// Entries whose Player is null are skipped, and the pool is emptied afterwards.
        /// </summary>
        public void Dispose()
        {
            foreach (var instance in _pool)
            {
                if (instance.Player != null) instance.Player.SafeDestroy();
            }
            _pool.Clear();
        }
    }
}
