// Stand-in for Wwise's AkGameObj: the component that registers a GameObject with the sound engine; plain.
using UnityEngine;

public class AkGameObj : MonoBehaviour
{
}
