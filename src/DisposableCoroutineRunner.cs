/*
 * Coroutine runner that can be shut down. After Dispose, SafeMoveNext returns false, so each
 * wrapped coroutine ends at its next step. It also offers a repeating action that runs every
 * interval after an initial delay, until the given BoolDisposable is disposed.
 */
using System;
using System.Collections;
using static FullMetalMonsters.Core.DisposableExt;
using UnityEngine;
using Zenject;

public class DisposableCoroutineRunner : CoroutineRunner, IDisposable
{
    private bool _disposed;

    [Inject]
    public DisposableCoroutineRunner(DontDestroyOnLoadGO go) : base(go)
    {
    }

    protected override bool SafeMoveNext(IEnumerator coroutine)
    {
        try
        {
            return _disposed ? false : coroutine.MoveNext();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
            return true;
        }
    }

    public static IEnumerator ExecutePeriodicalyAfterSecondsCoroutine(Action action, float delay, float interval, BoolDisposable disposable)
    {
        yield return new WaitForSeconds(delay);
        do
        {
            action?.Invoke();
            yield return new WaitForSeconds(interval);
        } while (!disposable.Disposed);
    }

    public Coroutine ExecutePeriodicalyAfterSeconds(Action action, float delay, float interval, BoolDisposable disposable)
    {
        var coroutine = ExecutePeriodicalyAfterSecondsCoroutine(action, delay, interval, disposable);
        return Start(coroutine);
    }

    public new void Dispose()
    {
        base.Dispose();
        _disposed = true;
    }
}
