/*
 * Settings storage created by injection that loads at construction and joins the general update
 * queue once loading resolves. Dispose leaves the queue before the base class writes its final
 * save. Its per-frame update does nothing.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Facebook.Unity;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Network;
using Zenject;
using Object = UnityEngine.Object;

namespace FullMetalMonsters.Core.Preferences
{
    class RuntimeSettingsStorage : PlayerPrefsSettingsStorage, IUpdatable
    {
        private float _timer;
        private readonly GeneralUpdateService _update;

        [Inject]
        public RuntimeSettingsStorage(GeneralUpdateService update)
        {
            _update = update;
            Load().Then(() =>
            {
                _update.AddToUpdateQueue(this);
            });
        }

        public void DoUpdate(float delta)
        {
        }

        /// <summary>
        /// Order value 100 reported to GeneralUpdateService when this object is queued.
        /// </summary>
        public int UpdateQueue { get { return 100; } }
        public System.Collections.Generic.LinkedListNode<IUpdatable> UpdateQueueNode { get; set; }

        public override void Dispose()
        {
            _update.RemoveFromUpdateQueue(this);
            base.Dispose();
        }
    }
}
