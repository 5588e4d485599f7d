// Stand-in for UnityWeld's PropertySync (UnityWeld.Binding.Internal): copies a value from one end point to the other; plain.
using UnityEngine;

namespace UnityWeld.Binding.Internal
{
    public class PropertySync
    {
        public PropertySync(PropertyEndPoint source, PropertyEndPoint dest, PropertyEndPoint exceptionEndPoint, Component context)
        {
        }

        public void SyncFromSource()
        {
        }
    }
}
