using System;

namespace FullMetalMonsters.Store
{
    /// <summary>
    /// Which entries a listing returns: offers not owned yet (Store), owned items (Hangar) or both.
    /// </summary>
    [Flags]
    public enum FilterType
    {
        Store = 1,
        Hangar = 2,
        All = Store | Hangar
    }
}
