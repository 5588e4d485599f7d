// Stand-in for UnityWeld's AdapterOptions (UnityWeld.Binding): the base of an adapter's settings asset.
using UnityEngine;

namespace UnityWeld.Binding
{
    public abstract class AdapterOptions : ScriptableObject
    {
    }
}
