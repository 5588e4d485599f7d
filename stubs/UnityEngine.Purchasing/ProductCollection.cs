// Stand-in for Unity IAP's ProductCollection (UnityEngine.Purchasing): the store's products, one for each id asked for.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly Dictionary<string, Product> _products;

        internal ProductCollection(IEnumerable<string> ids)
        {
            _products = ids.Distinct().ToDictionary(id => id, id => new Product());
        }

        public Product WithID(string id)
        {
            return _products.TryGetValue(id, out var product) ? product : null;
        }
    }
}
