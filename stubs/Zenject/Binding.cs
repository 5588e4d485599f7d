// Stand-in for Zenject's binding and provider internals (Extenject DI): one binding statement and how it makes instances, working.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    internal sealed class Binding
    {
        private object _instance;
        private bool _hasInstance;
        private Action _injectPrefab;

        internal Binding(DiContainer container, IEnumerable<Type> contracts, Type concrete)
        {
            Container = container;
            Contracts = new List<Type>(contracts);
            Concrete = concrete;
        }

        internal DiContainer Container { get; }

        internal List<Type> Contracts { get; }

        internal Type Concrete { get; set; }

        internal Func<InjectContext, object> Provider { get; set; }

        internal bool Cached { get; set; }

        internal bool NonLazy { get; set; }

        internal Func<InjectContext, bool> Condition { get; set; }

        internal Func<InjectContext, Transform> Parent { get; set; }

        internal bool Matches(Type contract, InjectContext context)
        {
            return Contracts.Contains(contract) && (Condition == null || Condition(context));
        }

        internal object GetInstance(Type injectedInto, List<object> extraArgs)
        {
            if (_hasInstance)
            {
                return _instance;
            }
            var instance = Provider != null
                ? Provider(new InjectContext(Container, injectedInto, extraArgs))
                : Container.Construct(Concrete, extraArgs);
            if (Cached)
            {
                _instance = instance;
                _hasInstance = true;
            }
            if (_injectPrefab != null)
            {
                var inject = _injectPrefab;
                _injectPrefab = null;
                inject();
            }
            if (Provider == null)
            {
                Container.Inject(instance, extraArgs);
            }
            else
            {
                Container.LazyInject(instance, extraArgs);
            }
            return instance;
        }

        internal void FromNewPrefab(Func<UnityEngine.Object> prefab)
        {
            Provider = ctx =>
            {
                var template = prefab();
                var component = DiContainer.FindComponent(Container.InstantiatePrefabUninjected(template, Parent?.Invoke(ctx), out _injectPrefab), Concrete);
                if (component == null)
                {
                    throw new InvalidOperationException($"Zenject: the prefab '{template.name}' has no component '{Concrete}'");
                }
                return component;
            };
        }
    }
}
