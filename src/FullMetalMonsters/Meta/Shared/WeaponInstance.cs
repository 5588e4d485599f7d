/*
 * An owned weapon whose GetData casts the bound config entry to weapon config data.
 */
using System;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Meta.Shared
{
    [Serializable]
    public class WeaponInstance : EntityInstance
    {
        public WeaponConfigData GetData()
        {
            return (WeaponConfigData) Data;
        }
    }
}
