using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Meta.Shared
{
    /// <summary>
    /// Owned items that are not in the hangar.
    /// </summary>
    [Serializable]
    public class PlayerStorage
    {
        public List<DinoInstance> Dinos = new List<DinoInstance>();
        public List<WeaponInstance> Weapons = new List<WeaponInstance>();
    }
}
