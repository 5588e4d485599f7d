/*
 * Asset holding animation curves, a diversity vector and a maximum angle speed (default 5) for
 * rocket trajectories.
 */
using UnityEngine;

public class RocketTrajectoryConfig : ScriptableObject
{
    public AnimationCurve Height;
    public AnimationCurve HeightFactor;
    public AnimationCurve HomingFactor;
    public AnimationCurve RandomFactor;
    public Vector3 BehaviourDiversity;
    public float MaxAngleSpeed = 5f;
}
