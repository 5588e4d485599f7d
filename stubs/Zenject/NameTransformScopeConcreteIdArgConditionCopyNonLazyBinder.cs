// Stand-in for Zenject's NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder (Extenject DI): the parent of new prefab instances, working.
using System;
using UnityEngine;

namespace Zenject
{
    public class NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder : ScopeConcreteIdArgConditionCopyNonLazyBinder
    {
        internal NameTransformScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding)
            : base(binding)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder UnderTransform(Transform parent)
        {
            Binding.Parent = ctx => parent;
            return this;
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder UnderTransform(Func<InjectContext, Transform> parentGetter)
        {
            Binding.Parent = parentGetter;
            return this;
        }
    }
}
