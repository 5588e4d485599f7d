/*
 * UpdateService ticked by the persistent object's FastUpdate event, always with delta 0.01.
 */
using UnityEngine;
using Zenject;

public class FastUpdateService : UpdateService
{
    [Inject]
    public FastUpdateService(DontDestroyOnLoadGO go)
    {
        Begin();
        go.OnFastUpdate += () => Update(0.01f);
    }
}
