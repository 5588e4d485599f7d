// Stand-in for Zenject's MonoInstaller (Extenject DI): a component whose InstallBindings its context runs, working.
using UnityEngine;

namespace Zenject
{
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void Start()
        {
        }

        public abstract void InstallBindings();
    }
}
