// Stand-in for Zenject's PlaceholderFactory<TValue> (Extenject DI): a factory bound with BindFactory, working.
using System.Collections.Generic;

namespace Zenject
{
    public class PlaceholderFactory<TValue>
    {
        internal Binding Item { get; set; }

        public virtual TValue Create()
        {
            return (TValue)Item.GetInstance(GetType(), new List<object>());
        }
    }
}
