/*
 * Serializable config entry with a required Id; subclasses override the empty PostParse hook to
 * build derived state.
 */
using System;
using System.Collections.Generic;

// ReSharper disable InconsistentNaming

namespace FullMetalMonsters.Configs
{
    [Serializable]
    public class EntityWithId
    {
        [MustExist] public string Id;

        public virtual void PostParse(Dictionary<string, EntityWithId> configData)
        {
        }
    }
}
