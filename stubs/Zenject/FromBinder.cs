// Stand-in for Zenject's FromBinder (Extenject DI): where a binding's instances come from, working.
using UnityEngine;

namespace Zenject
{
    public class FromBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal FromBinder(Binding binding)
            : base(binding)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromInstance(object instance)
        {
            Binding.Container.QueueForInject(instance);
            Binding.Provider = ctx => instance;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNew()
        {
            Binding.Provider = null;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromNewComponentOn(GameObject gameObject)
        {
            Binding.Provider = ctx => Binding.Container.QueueForInject(gameObject.AddComponent(Binding.Concrete));
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInHierarchy()
        {
            Binding.Provider = ctx => Binding.Container.FindComponentInHierarchy(Binding.Concrete);
            return this;
        }

        public NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefab(Object prefab)
        {
            Binding.FromNewPrefab(() => prefab);
            return new NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(Binding);
        }

        public NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefabResource(string resourcePath)
        {
            Binding.FromNewPrefab(() => DiContainer.LoadPrefab(resourcePath));
            return new NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(Binding);
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromResource(string resourcePath)
        {
            // Loads with no type filter and gives null for a missing path; Zenject loads by the
            // bound type and throws when nothing is found.
            Binding.Provider = ctx => Resources.Load(resourcePath);
            return this;
        }
    }
}
