// Stand-in for Zenject's InjectAttribute (Extenject DI): marks constructors, fields, properties and methods to inject.
using System;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter
        | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class InjectAttribute : Attribute
    {
        public bool Optional { get; set; }
    }
}
