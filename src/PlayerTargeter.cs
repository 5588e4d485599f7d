/*
 * Component carrying byte-sized owner, instance and team identifiers, each ranging from 0 to 255.
 */
using UnityEngine;

public class PlayerTargeter : MonoBehaviour
{
    public byte OwnerInstanceId { get; set; }
    public byte InstanceId { get; set; }
    public byte TeamId { get; set; }
}
