/*
 * Declares what an aimer exposes: root transform, target position or aim target, an aimed flag,
 * turn rate and prediction time.
 */
using UnityEngine;

public interface IAimer
{
    Transform Root { get; set; }
    Vector3 Target { get; set; }

    bool IsTargetAimed { get; set; }

    FullMetalMonsters.Core.IAimTarget AimingTarget { get; set; }

    void InheritTransformRotation(Transform target);

    float TurnRate { get; set; }

    void SetUpdateQueue(int val);
    float PredictionTime { get; set; }
}
