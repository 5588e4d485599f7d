// Stand-in for Zenject's MemoryPoolIdInitialSizeMaxSizeBinder<TContract> (Extenject DI): what BindMemoryPool returns, working.
namespace Zenject
{
    public class MemoryPoolIdInitialSizeMaxSizeBinder<TContract> : FactoryFromBinder<TContract>
    {
        internal MemoryPoolIdInitialSizeMaxSizeBinder(Binding poolBinding, Binding item)
            : base(poolBinding, item)
        {
        }

        internal int InitialSize { get; private set; }

        public MemoryPoolIdInitialSizeMaxSizeBinder<TContract> WithInitialSize(int size)
        {
            InitialSize = size;
            // WithInitialSize only stores the size in this stub.
            return this;
        }
    }
}
