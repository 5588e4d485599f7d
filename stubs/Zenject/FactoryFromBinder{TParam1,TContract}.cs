// Stand-in for Zenject's FactoryFromBinder<TParam1, TContract> (Extenject DI): how a one-argument factory makes its objects, working.
namespace Zenject
{
    public class FactoryFromBinder<TParam1, TContract> : ConditionCopyNonLazyBinder
    {
        internal FactoryFromBinder(Binding factoryBinding, Binding item)
            : base(factoryBinding)
        {
            Item = item;
        }

        internal Binding Item { get; }

        public ConditionCopyNonLazyBinder FromFactory<TSubFactory>()
            where TSubFactory : IFactory<TParam1, TContract>
        {
            IFactory<TParam1, TContract> subFactory = null;
            Item.Provider = ctx =>
            {
                if (subFactory == null)
                {
                    subFactory = ctx.Container.Instantiate<TSubFactory>();
                }
                return subFactory.Create((TParam1)ctx.ExtraArgs[0]);
            };
            return this;
        }
    }
}
