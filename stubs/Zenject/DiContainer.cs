// Stand-in for Zenject's DiContainer (Extenject DI): bindings, resolving from parents, instantiating and injecting, working.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Zenject
{
    public class DiContainer
    {
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<object> _injectQueue = new List<object>();
        private readonly HashSet<object> _queued = new HashSet<object>(ReferenceEqualityComparer.Instance);
        private bool _rootsResolved;

        internal DiContainer(DiContainer parent, Context context)
        {
            Parent = parent;
            Context = context;
        }

        internal DiContainer Parent { get; }

        internal Context Context { get; }

        internal Transform DefaultParent { get; set; }

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(AddBinding(new[] { typeof(TContract) }, typeof(TContract)));
        }

        public ConcreteIdBinderNonGeneric Bind(params Type[] contractTypes)
        {
            return new ConcreteIdBinderNonGeneric(AddBinding(contractTypes, contractTypes[0]));
        }

        public FromBinder BindInterfacesTo<T>()
        {
            return new FromBinder(AddBinding(typeof(T).GetInterfaces(), typeof(T)));
        }

        public FromBinder BindInterfacesAndSelfTo<T>()
        {
            return new FromBinder(AddBinding(typeof(T).GetInterfaces().Append(typeof(T)), typeof(T)));
        }

        public FactoryFromBinder<TValue> BindFactory<TValue, TFactory>()
            where TFactory : PlaceholderFactory<TValue>
        {
            var item = new Binding(this, new[] { typeof(TValue) }, typeof(TValue));
            var factory = AddBinding(new[] { typeof(TFactory) }, typeof(TFactory));
            factory.Cached = true;
            factory.Provider = ctx =>
            {
                var created = Instantiate<TFactory>();
                created.Item = item;
                return created;
            };
            return new FactoryFromBinder<TValue>(factory, item);
        }

        public FactoryFromBinder<TParam1, TValue> BindFactory<TParam1, TValue, TFactory>()
            where TFactory : PlaceholderFactory<TParam1, TValue>
        {
            var item = new Binding(this, new[] { typeof(TValue) }, typeof(TValue));
            var factory = AddBinding(new[] { typeof(TFactory) }, typeof(TFactory));
            factory.Cached = true;
            factory.Provider = ctx =>
            {
                var created = Instantiate<TFactory>();
                created.Item = item;
                return created;
            };
            return new FactoryFromBinder<TParam1, TValue>(factory, item);
        }

        public MemoryPoolIdInitialSizeMaxSizeBinder<TItem> BindMemoryPool<TItem, TPool>()
            where TPool : MemoryPool<TItem>
        {
            var item = new Binding(this, new[] { typeof(TItem) }, typeof(TItem));
            var pool = AddBinding(new[] { typeof(TPool) }, typeof(TPool));
            var binder = new MemoryPoolIdInitialSizeMaxSizeBinder<TItem>(pool, item);
            pool.Cached = true;
            pool.Provider = ctx =>
            {
                var created = Instantiate<TPool>();
                created.Setup(() => (TItem)item.GetInstance(typeof(TPool), null), binder.InitialSize);
                return created;
            };
            return binder;
        }

        /// <summary>
        /// Empty in this stub, because AddBinding registers each binding as soon as Bind is called;
        /// Zenject's FlushBindings finishes binding statements still being built.
        /// </summary>
        public void FlushBindings()
        {
        }

        public T Resolve<T>()
        {
            return (T)Resolve(typeof(T), null, false);
        }

        public T TryResolve<T>()
            where T : class
        {
            return (T)Resolve(typeof(T), null, true);
        }

        public T Instantiate<T>()
        {
            return (T)Instantiate(typeof(T), null);
        }

        /// <summary>
        /// Extra arguments that no constructor parameter, field or inject method takes are dropped
        /// here without error; Zenject throws when passed arguments go unused.
        /// </summary>
        public object Instantiate(Type concreteType, IEnumerable<object> extraArgs)
        {
            var args = extraArgs?.ToList();
            var instance = Construct(concreteType, args);
            Inject(instance, args);
            return instance;
        }

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        public GameObject InstantiatePrefab(UnityEngine.Object prefab, Transform parentTransform)
        {
            var clone = InstantiatePrefabUninjected(prefab, parentTransform, out var inject);
            inject();
            return clone;
        }

        /// <summary>
        /// Clones the prefab switched off; inject fills its components and switches it on, so a
        /// singleton can be stored before its own dependencies are resolved.
        /// </summary>
        internal GameObject InstantiatePrefabUninjected(UnityEngine.Object prefab, Transform parentTransform, out Action inject)
        {
            var template = prefab as GameObject ?? ((Component)prefab).gameObject;
            var wasActive = template.activeSelf;
            var clone = CloneInactive(template, parentTransform != null ? parentTransform : DefaultParent);
            inject = () =>
            {
                foreach (var component in InjectableComponentsUnder(clone))
                {
                    Inject(component);
                }
                clone.SetActive(wasActive);
            };
            return clone;
        }

        public T InstantiatePrefabForComponent<T>(UnityEngine.Object prefab)
        {
            return (T)InstantiatePrefabForComponent(typeof(T), prefab, null);
        }

        public T InstantiatePrefabResourceForComponent<T>(string resourcePath)
        {
            return (T)InstantiatePrefabForComponent(typeof(T), LoadPrefab(resourcePath), null);
        }

        internal static GameObject CloneInactive(GameObject template, Transform parent)
        {
            var wasActive = template.activeSelf;
            template.SetActive(false);
            try
            {
                return UnityEngine.Object.Instantiate(template, parent);
            }
            finally
            {
                template.SetActive(wasActive);
            }
        }

        internal static GameObject LoadPrefab(string resourcePath)
        {
            var prefab = Resources.Load<GameObject>(resourcePath);
            if (prefab == null)
            {
                throw new InvalidOperationException($"Zenject: no prefab at resource path '{resourcePath}'");
            }
            return prefab;
        }

        internal object InstantiatePrefabForComponent(Type componentType, UnityEngine.Object prefab, Transform parent)
        {
            var component = FindComponent(InstantiatePrefab(prefab, parent), componentType);
            if (component == null)
            {
                throw new InvalidOperationException($"Zenject: the prefab '{prefab.name}' has no component '{componentType}'");
            }
            return component;
        }

        internal object FindComponentInHierarchy(Type componentType)
        {
            foreach (var root in Context.SearchRoots())
            {
                var component = FindComponent(root, componentType);
                if (component != null)
                {
                    return component;
                }
            }
            throw new InvalidOperationException($"Zenject: no component '{componentType}' in the hierarchy of {Context.name}");
        }

        internal static Component FindComponent(GameObject root, Type componentType)
        {
            return root.GetComponentsInChildren<Component>(true).FirstOrDefault(componentType.IsInstanceOfType);
        }

        /// <summary>
        /// Every MonoBehaviour under the object is returned, children before the object itself;
        /// Zenject stops at a nested GameObjectContext, whose subtree its own container injects.
        /// </summary>
        internal static IEnumerable<MonoBehaviour> InjectableComponentsUnder(GameObject gameObject)
        {
            var transform = gameObject.transform;
            for (var i = 0; i < transform.childCount; i++)
            {
                foreach (var component in InjectableComponentsUnder(transform.GetChild(i).gameObject))
                {
                    yield return component;
                }
            }
            foreach (var component in gameObject.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject == gameObject))
            {
                yield return component;
            }
        }

        internal Binding AddBinding(IEnumerable<Type> contracts, Type concrete)
        {
            var binding = new Binding(this, contracts, concrete);
            _bindings.Add(binding);
            return binding;
        }

        internal object QueueForInject(object instance)
        {
            if (instance != null && _queued.Add(instance) && !_rootsResolved)
            {
                _injectQueue.Add(instance);
            }
            return instance;
        }

        internal void LazyInject(object instance, List<object> extraArgs)
        {
            if (instance != null && _queued.Remove(instance))
            {
                Inject(instance, extraArgs);
            }
        }

        internal List<T> ResolveAllLocal<T>()
            where T : class
        {
            var context = new InjectContext(this, null, null);
            return _bindings.Where(b => b.Matches(typeof(T), context))
                .Select(b => (T)b.GetInstance(null, null))
                .Where(instance => instance != null)
                .Distinct(ReferenceEqualityComparer.Instance).Cast<T>().ToList();
        }

        internal void ResolveRoots()
        {
            foreach (var binding in _bindings.Where(b => b.NonLazy).ToList())
            {
                binding.GetInstance(null, null);
            }
            for (var i = 0; i < _injectQueue.Count; i++)
            {
                LazyInject(_injectQueue[i], null);
            }
            _injectQueue.Clear();
            _rootsResolved = true;
        }

        internal object Construct(Type type, List<object> extraArgs)
        {
            var constructor = InjectableInfo.Get(type).Constructor;
            if (type.IsAbstract || type.IsInterface || constructor == null)
            {
                throw new InvalidOperationException($"Zenject: cannot instantiate '{type}'");
            }
            try
            {
                return constructor.Invoke(ResolveParameters(constructor.GetParameters(), type, extraArgs));
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal void Inject(object injectable, List<object> extraArgs)
        {
            _queued.Remove(injectable);
            var type = injectable.GetType();
            var info = InjectableInfo.Get(type);
            foreach (var (member, memberType, optional) in info.Fields)
            {
                var value = Resolve(memberType, type, optional, extraArgs, out var found);
                if (!found)
                {
                    continue;
                }
                if (member is FieldInfo field)
                {
                    field.SetValue(injectable, value);
                }
                else
                {
                    ((PropertyInfo)member).SetValue(injectable, value);
                }
            }
            foreach (var method in info.Methods)
            {
                try
                {
                    method.Invoke(injectable, ResolveParameters(method.GetParameters(), type, extraArgs));
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private object[] ResolveParameters(ParameterInfo[] parameters, Type injectedInto, List<object> extraArgs)
        {
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                var parameter = parameters[i];
                var optional = parameter.HasDefaultValue || (parameter.GetCustomAttribute<InjectAttribute>()?.Optional ?? false);
                values[i] = Resolve(parameter.ParameterType, injectedInto, optional, extraArgs, out var found);
                if (!found)
                {
                    values[i] = parameter.HasDefaultValue ? parameter.DefaultValue : null;
                }
            }
            return values;
        }

        private object Resolve(Type type, Type injectedInto, bool optional)
        {
            return Resolve(type, injectedInto, optional, null, out _);
        }

        /// <summary>
        /// A List&lt;T&gt; request is matched only against bindings for List&lt;T&gt; itself here,
        /// so it throws or gives null unless that is bound; Zenject fills such a list with every
        /// match for T.
        /// </summary>
        private object Resolve(Type type, Type injectedInto, bool optional, List<object> extraArgs, out bool found)
        {
            found = true;
            var arg = extraArgs?.FirstOrDefault(a => a != null && type.IsInstanceOfType(a));
            if (arg != null)
            {
                extraArgs.Remove(arg);
                return arg;
            }
            if (type == typeof(DiContainer))
            {
                return this;
            }
            for (var container = this; container != null; container = container.Parent)
            {
                var context = new InjectContext(container, injectedInto, null);
                var matches = container._bindings.Where(b => b.Matches(type, context)).ToList();
                if (matches.Count > 1)
                {
                    matches = matches.Where(b => b.Condition != null).ToList();
                    if (matches.Count != 1)
                    {
                        throw new InvalidOperationException($"Zenject: found multiple matches when resolving '{type}' for '{injectedInto}'");
                    }
                }
                if (matches.Count == 1)
                {
                    return matches[0].GetInstance(injectedInto, null);
                }
            }
            found = false;
            if (!optional)
            {
                throw new InvalidOperationException($"Zenject: unable to resolve '{type}'" + (injectedInto != null ? $" while building '{injectedInto}'" : ""));
            }
            return null;
        }
    }
}
