/*
 * Rebroadcasts Update, FixedUpdate and LateUpdate as events. It also raises OnFastUpdate from a
 * background thread about every 10 ms until the component is destroyed.
 */
using System;
using System.Threading;
using UnityEngine;

public class UpdateManagerMonobehaviour : MonoBehaviour
{
    public event Action OnUpdate;
    public event Action OnFastUpdate;
    public event Action OnLateUpdate;
    public event Action OnFixedUpdate;

    Thread _networkThread;
    bool _isActive;

    void Start()
    {
        _isActive = true;
        // The thread is a background thread, so it does not keep the process alive.
        _networkThread = new Thread(FastUpdate) { IsBackground = true };
        _networkThread.Start();
    }

    void OnDestroy()
    {
        _isActive = false;
    }

    void Update()
    {
        OnUpdate?.Invoke();
    }

    void FastUpdate()
    {
        while(_isActive)
        {
            Thread.Sleep(10);
            // This runs off Unity's main thread, so handlers must avoid most of the Unity API.
            OnFastUpdate?.Invoke();
        }
    }

    void FixedUpdate()
    {
        OnFixedUpdate?.Invoke();
    }

    private void LateUpdate()
    {
        OnLateUpdate?.Invoke();
    }
}
