// Stand-in for Zenject's ConcreteIdBinderNonGeneric (Extenject DI): what Bind(types) returns, working.
namespace Zenject
{
    public class ConcreteIdBinderNonGeneric : FromBinder
    {
        internal ConcreteIdBinderNonGeneric(Binding binding)
            : base(binding)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>()
        {
            Binding.Concrete = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(Binding);
        }

        public FromBinder ToSelf()
        {
            return this;
        }
    }
}
