// Stand-in for Zenject's ScopeConcreteIdArgConditionCopyNonLazyBinder (Extenject DI): the scope of a binding, working.
namespace Zenject
{
    public class ScopeConcreteIdArgConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ScopeConcreteIdArgConditionCopyNonLazyBinder(Binding binding)
            : base(binding)
        {
        }

        public ConditionCopyNonLazyBinder AsSingle()
        {
            Binding.Cached = true;
            return this;
        }

        public ConditionCopyNonLazyBinder AsTransient()
        {
            Binding.Cached = false;
            return this;
        }
    }
}
