/*
 * Attribute that tags a class, but not its subclasses, with a group name string.
 */
using System;

namespace FullMetalMonsters.Configs
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ConfigGroupAttribute : Attribute
    {
        public string Group { get; private set; }

        public ConfigGroupAttribute(string group)
        {
            Group = group;
        }
    }
}
