// Stand-in for Zenject's InjectContext (Extenject DI): what a FromMethod lambda or a condition is given.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public class InjectContext
    {
        internal InjectContext(DiContainer container, Type objectType, List<object> extraArgs)
        {
            Container = container;
            ObjectType = objectType;
            ExtraArgs = extraArgs;
        }

        public DiContainer Container { get; }

        public Type ObjectType { get; }

        internal List<object> ExtraArgs { get; }
    }
}
