// Stand-in for UnityWeld's [Binding] attribute (UnityWeld.Binding): marks view models, bindable properties and methods.
using System;

namespace UnityWeld.Binding
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Method)]
    public class BindingAttribute : Attribute
    {
    }
}
