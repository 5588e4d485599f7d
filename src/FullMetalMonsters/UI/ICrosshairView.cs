/*
 * Crosshair state pushed by the caller through write-only flags: enabled, enemy hit, bite, death,
 * targeting and lock indicators, lock progress and out-of-range.
 */
using UnityEngine;

namespace FullMetalMonsters.UI
{
    public interface ICrosshairView
    {
        Transform Transform { get; }
        bool CrosshairEnabled { set; }
        bool EnemyHitActive { set; }
        bool EnemyBiteVisible { set; }
        bool EnemyDeadActive { set; }
        bool EnemyTargeted { set; }
        bool EnemyTargetLocked { set; }
        float EnemyTargetLockedProgress { set; }
        bool TargetOutOfRange { set; }
    }
}
