/*
 * UpdateService ticked by the persistent object's LateUpdate event with Time.deltaTime.
 */
using UnityEngine;
using Zenject;

public class LateUpdateService : UpdateService
{
    [Inject]
    public LateUpdateService(DontDestroyOnLoadGO go)
    {
        Begin();
        go.OnLateUpdate += () => Update(Time.deltaTime);
    }
}
