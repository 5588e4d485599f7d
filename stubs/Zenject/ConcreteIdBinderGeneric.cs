// Stand-in for Zenject's ConcreteIdBinderGeneric<TContract> (Extenject DI): what Bind<T>() returns, working.
namespace Zenject
{
    public class ConcreteIdBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(Binding binding)
            : base(binding)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>()
            where TConcrete : TContract
        {
            Binding.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Binding);
        }

        public FromBinderGeneric<TContract> ToSelf()
        {
            return this;
        }
    }
}
