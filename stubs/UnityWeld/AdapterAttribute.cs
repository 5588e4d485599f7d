// Stand-in for UnityWeld's [Adapter] attribute (UnityWeld.Binding): the types an adapter converts between.
using System;

namespace UnityWeld.Binding
{
    [AttributeUsage(AttributeTargets.Class)]
    public class AdapterAttribute : Attribute
    {
        public AdapterAttribute(Type fromType, Type toType)
        {
        }
    }
}
