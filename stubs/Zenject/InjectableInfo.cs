// Stand-in for Zenject's type analyzer (Extenject DI): which constructor, fields, properties and methods of a type get injected.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Zenject
{
    internal sealed class InjectableInfo
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, InjectableInfo> Cache = new Dictionary<Type, InjectableInfo>();

        private InjectableInfo(Type type)
        {
            var constructors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Constructor = constructors.FirstOrDefault(c => c.IsDefined(typeof(InjectAttribute)))
                ?? constructors.Where(c => c.IsPublic).OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
                ?? constructors.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();

            var hierarchy = new List<Type>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                hierarchy.Insert(0, t);
            }
            var overridden = new HashSet<MethodInfo>();
            foreach (var t in hierarchy)
            {
                foreach (var field in t.GetFields(Members))
                {
                    var attribute = field.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null)
                    {
                        Fields.Add((field, field.FieldType, attribute.Optional));
                    }
                }
                foreach (var property in t.GetProperties(Members))
                {
                    var attribute = property.GetCustomAttribute<InjectAttribute>();
                    if (attribute != null && property.CanWrite)
                    {
                        Fields.Add((property, property.PropertyType, attribute.Optional));
                    }
                }
                foreach (var method in t.GetMethods(Members))
                {
                    if (method.IsDefined(typeof(InjectAttribute)) && overridden.Add(method.GetBaseDefinition()))
                    {
                        Methods.Add(method);
                    }
                }
            }
        }

        internal ConstructorInfo Constructor { get; }

        internal List<(MemberInfo Member, Type Type, bool Optional)> Fields { get; } = new List<(MemberInfo, Type, bool)>();

        internal List<MethodInfo> Methods { get; } = new List<MethodInfo>();

        internal static InjectableInfo Get(Type type)
        {
            lock (Cache)
            {
                if (!Cache.TryGetValue(type, out var info))
                {
                    Cache[type] = info = new InjectableInfo(type);
                }
                return info;
            }
        }
    }
}
