/*
 * Raises OnDisposed each time this component is disabled.
 */
using System;
using UnityEngine;

public class Disposer : MonoBehaviour
{
    public event Action OnDisposed;
    private void OnDisable()
    {
        OnDisposed?.Invoke();
    }
}
