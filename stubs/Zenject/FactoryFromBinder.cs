// Stand-in for Zenject's FactoryFromBinder<TContract> (Extenject DI): how a factory or pool makes its objects, working.
using UnityEngine;

namespace Zenject
{
    public class FactoryFromBinder<TContract> : ConditionCopyNonLazyBinder
    {
        internal FactoryFromBinder(Binding factoryBinding, Binding item)
            : base(factoryBinding)
        {
            Item = item;
        }

        internal Binding Item { get; }

        public ConditionCopyNonLazyBinder FromNew()
        {
            Item.Provider = null;
            return this;
        }

        public NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder FromComponentInNewPrefab(Object prefab)
        {
            Item.FromNewPrefab(() => prefab);
            return new NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(Item);
        }
    }
}
