// Stand-in for Zenject's PlaceholderFactory<TParam1, TValue> (Extenject DI): a one-argument factory bound with BindFactory, working.
using System.Collections.Generic;

namespace Zenject
{
    public class PlaceholderFactory<TParam1, TValue> : IFactory<TParam1, TValue>
    {
        internal Binding Item { get; set; }

        public virtual TValue Create(TParam1 param)
        {
            return (TValue)Item.GetInstance(GetType(), new List<object> { param });
        }
    }
}
