// Stand-in for Wwise's AkUnityEventHandler: the base of components that react to a Unity event; plain.
using UnityEngine;

public abstract class AkUnityEventHandler : MonoBehaviour
{
    public abstract void HandleEvent(GameObject in_gameObject);
}
