// Stand-in for UnityWeld's PropertyWatcher (UnityWeld.Binding.Internal): a subscription to a property's changes; plain.
using System;

namespace UnityWeld.Binding.Internal
{
    public class PropertyWatcher : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
