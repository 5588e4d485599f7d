/*
 * UpdateService ticked by the persistent object's Update event with Time.deltaTime.
 */
using UnityEngine;
using Zenject;

public class GeneralUpdateService : UpdateService
{
    [Inject]
    public GeneralUpdateService(DontDestroyOnLoadGO go)
    {
        Begin();
        go.OnUpdate += () => Update(Time.deltaTime);
    }
}
