/*
 * Minimum and maximum wait durations and player counts, set in the inspector and all stored as
 * floats.
 */
using UnityEngine;

public class MMConfig : MonoBehaviour
{
    public float MinWaitDuration;
    public float MaxWaitDuration;
    public float MinPlayersCount;
    public float MaxPlayersCount;
}
