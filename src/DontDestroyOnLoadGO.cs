/*
 * Persistent object that survives scene loads and rebroadcasts Unity callbacks as events: Update,
 * LateUpdate, destruction, pause and resume, plus OnFastUpdate from a repeating invoke every 0.01
 * seconds. Dispose destroys the GameObject, which leads to OnDestroyCalled.
 */
using System;
using FullMetalMonsters.Core;
using UnityEngine;

public class DontDestroyOnLoadGO : MonoBehaviour, IDisposable
{
    public event Action OnDestroyCalled;
    public event Action OnUpdate;
    public event Action OnLateUpdate;
    public event Action OnFastUpdate;
    public event Action OnPaused;
    public event Action OnResumed;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The string must match the FastUpdate method name, because InvokeRepeating finds the
        // method by name.
        InvokeRepeating("FastUpdate", 0.01f, 0.01f);
    }
    private void OnDestroy()
    {
        OnDestroyCalled.SafeInvoke();
    }

    public void Dispose()
    {
        Destroy(gameObject);
    }

    public void Update()
    {
        OnUpdate.SafeInvoke();
    }

    private void FastUpdate()
    {
        OnFastUpdate.SafeInvoke();
    }

    void LateUpdate()
    {
        OnLateUpdate.SafeInvoke();
    }

    private bool _actualPauseStatus = false;

    void OnApplicationPause(bool pauseStatus)
    {
        // Only a change of pause state raises an event.
        if (_actualPauseStatus != pauseStatus)
        {
            _actualPauseStatus = pauseStatus;

            if (pauseStatus)
            {
                OnPaused.SafeInvoke();
            }
            else
            {
                OnResumed.SafeInvoke();
            }
        }
    }
}
