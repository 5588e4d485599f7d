// Stand-in for UnityWeld's PropertyEndPoint (UnityWeld.Binding.Internal): one end of a property binding; plain.
using System;
using UnityEngine;

namespace UnityWeld.Binding.Internal
{
    public class PropertyEndPoint
    {
        public PropertyEndPoint(object propertyOwner, string propertyName, IAdapter adapter, AdapterOptions options, string endPointType, Component context)
        {
        }

        public PropertyWatcher Watch(Action changed)
        {
            return new PropertyWatcher();
        }
    }
}
