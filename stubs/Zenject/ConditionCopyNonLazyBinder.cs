// Stand-in for Zenject's ConditionCopyNonLazyBinder (Extenject DI): the end of a binding statement, working.
namespace Zenject
{
    public class ConditionCopyNonLazyBinder
    {
        internal ConditionCopyNonLazyBinder(Binding binding)
        {
            Binding = binding;
        }

        internal Binding Binding { get; }

        public ConditionCopyNonLazyBinder WhenInjectedInto<T>()
        {
            Binding.Condition = ctx => ctx.ObjectType != null && typeof(T).IsAssignableFrom(ctx.ObjectType);
            return this;
        }

        public ConditionCopyNonLazyBinder WhenInjectedInto<T1, T2>()
        {
            Binding.Condition = ctx => ctx.ObjectType != null
                && (typeof(T1).IsAssignableFrom(ctx.ObjectType) || typeof(T2).IsAssignableFrom(ctx.ObjectType));
            return this;
        }

        public void NonLazy()
        {
            Binding.NonLazy = true;
        }
    }
}
