using UnityEngine;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// Aim and autofire state of a player; target ids are instance ids, 0 for none.
    /// </summary>
    public interface ITargetAimerSource
    {
        Vector3 AimingPosition { get; }
        byte AimingTarget { get; }
        bool IsTargetLocked { get; }
        bool IsTargetAimed { get; }
        bool IsAutofired { get; }
        bool IsBurstAutofire { get; }
        bool AutoFireOverride { get; }
    }
}
