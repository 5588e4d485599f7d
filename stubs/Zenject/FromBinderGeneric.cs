// Stand-in for Zenject's FromBinderGeneric<TContract> (Extenject DI): adds FromMethod, working.
using System;

namespace Zenject
{
    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(Binding binding)
            : base(binding)
        {
        }

        public ScopeConcreteIdArgConditionCopyNonLazyBinder FromMethod(Func<InjectContext, TContract> method)
        {
            Binding.Provider = ctx => method(ctx);
            return this;
        }
    }
}
