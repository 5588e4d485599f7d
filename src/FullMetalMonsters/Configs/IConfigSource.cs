/*
 * Supplies config entities as a list.
 */
using System.Collections.Generic;

namespace FullMetalMonsters.Configs
{
    public interface IConfigSource
    {
        List<EntityWithId> Data();
    }
}
