/*
 * Disposable store action entity with a name, a count, a special flag and a settable primary flag.
 */
using System;
using FullMetalMonsters.Configs;
using RSG;

namespace FullMetalMonsters.Meta.StoreActions
{
    public interface IBaseActionEntityInterface : IDisposable
    {
        bool IsSpecial { get; }
        bool IsPrimary { get; set; }

        string Name { get; }  
        int Count { get; }
    }
}
