// Stand-in for Zenject's Context (Extenject DI): the base of ProjectContext and SceneContext that builds a container, working.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public abstract class Context : MonoBehaviour
    {
        [SerializeField]
        private List<MonoInstaller> _monoInstallers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public IEnumerable<MonoInstaller> Installers
        {
            get { return _monoInstallers; }
            set { _monoInstallers = value.ToList(); }
        }

        internal abstract IEnumerable<GameObject> InjectRoots();

        internal abstract IEnumerable<GameObject> SearchRoots();

        protected void Install(DiContainer parent, Transform defaultParent)
        {
            Container = new DiContainer(parent, this) { DefaultParent = defaultParent };
            var disposables = new DisposableManager();
            Container.Bind<DisposableManager>().FromInstance(disposables).AsSingle();
            foreach (var root in InjectRoots().ToList())
            {
                foreach (var component in DiContainer.InjectableComponentsUnder(root))
                {
                    Container.QueueForInject(component);
                }
            }
            foreach (var installer in _monoInstallers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            var kernel = gameObject.AddComponent<MonoKernel>();
            // Only ITickable and IDisposable are gathered in this stub; Zenject's context also
            // runs IInitializable, ILateTickable and IFixedTickable.
            kernel.Tickables = Container.ResolveAllLocal<ITickable>();
            foreach (var disposable in Container.ResolveAllLocal<IDisposable>())
            {
                disposables.Add(disposable);
            }
            kernel.Disposables = disposables;
            Container.ResolveRoots();
        }
    }
}
