using System;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.View;
using FullMetalMonsters.Store;
using UnityEngine;

namespace FullMetalMonsters.Meta
{
    /// <summary>
    /// Shows the hangar's selected monster on the stand. Models come from a small pool, so
    /// switching back to a recently shown monster does not build it again.
    /// </summary>
    public class HangarDinoSpawn : IDisposable
    {
        private const int PoolSize = 3;

        private readonly IHangarModel _hangarModel;
        private readonly HangarDinoPool _pool;

        public IStoreDinoEntity DinoPrice { get; private set; }

        public event Action OnDinoSpawn;

        public HangarDinoSpawn(IHangarModel hangarModel, PlayerBuilder playerBuilder)
        {
            _hangarModel = hangarModel;
            // The stand's view point is the parent of every spawned model; without a stand they
            // stay at the scene root.
            var stand = UnityEngine.Object.FindObjectOfType<DinoView>();
            _pool = new HangarDinoPool(PoolSize, playerBuilder, stand != null ? stand.ViewPoint : null);
            _hangarModel.DinoChanged += OnDinoChanged;
        }

        private void OnDinoChanged()
        {
            if (_hangarModel.SelectedDino != null)
            {
                ShowDino(_hangarModel.SelectedDino.DinoPrice);
            }
        }

        /// <summary>
        /// Also selects the monster's card in the hangar model, so the screens follow it.
        /// </summary>
        public void ShowDino(IStoreDinoEntity dino)
        {
            DinoPrice = dino;
            _pool.Get(dino.GetInstance());

            var card = _hangarModel.Dinos.Find(u => u.DinoPrice == dino);
            if (card != null && card != _hangarModel.SelectedDino)
            {
                _hangarModel.SelectedDino = card;
            }

            OnDinoSpawn?.Invoke();
        }

        public void Dispose()
        {
            _hangarModel.DinoChanged -= OnDinoChanged;
            _pool.Dispose();
        }
    }
}
