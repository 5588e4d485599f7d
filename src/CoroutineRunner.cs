/*
 * Runs coroutines on the persistent DontDestroyOnLoadGO and tracks each running one by its
 * Coroutine handle, so End, also reached through Service.Dispose, can stop whatever is still
 * going. Start wraps the given enumerator in CoroutineWrapper, which steps it through SafeMoveNext
 * and unregisters it when it ends. The Execute helpers build small delayed-action coroutines and
 * pass them to Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Zenject;

public class CoroutineRunner : Service
{
    [Inject]
    public CoroutineRunner(DontDestroyOnLoadGO go)
    {
        _coroutineMonobeh = go;
        Begin();
    }

    public override void End()
    {
        StopAll();
    }

    public Coroutine Start(IEnumerator coroutine)
    {
        var wrapperParam = new CoroutineWrapperParam();
        // Unity runs the wrapper up to its first yield inside StartCoroutine, so started is
        // already known here, and a coroutine that ends without yielding is never recorded.
        var wrapper = _coroutineMonobeh.StartCoroutine(CoroutineWrapper(coroutine, wrapperParam));

        if (wrapperParam.started)
        {
            // The handle exists only after StartCoroutine returns, so it is handed to the wrapper
            // here for its later removal.
            wrapperParam.key = wrapper;
            AddCoroutine(wrapper, coroutine);
        }
        return wrapper;
    }

    public void Stop(Coroutine key)
    {
        // Unity's null check also catches a destroyed host object; the dictionary entry is removed
        // either way.
        if (_coroutineMonobeh != null)
        {
            _coroutineMonobeh.StopCoroutine(key);
        }
        RemoveCoroutine(key);
    }

    public Coroutine ExecuteAtNextFrame(Action action)
    {
        // A null action starts nothing and returns null instead of a handle.
        if (action == null) return null;
        return Start(ExecuteAtNextFrameCoroutine(action));
    }

    public Coroutine ExecuteAtEndOfFrame(Action action)
    {
        if (action == null) return null;
        return Start(ExecuteAtEndOfFrameCoroutine(action));
    }

    public Coroutine ExecuteAtEndOfTime(Action action, float seconds)
    {
        if (action == null) return null;
        return Start(ExecuteAtEndOfTimeCoroutine(action, seconds));
    }

    protected virtual bool SafeMoveNext(IEnumerator coroutine)
    {
        try
        {
            return coroutine.MoveNext();
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
            // Logging and returning true keeps the wrapper stepping instead of letting the
            // exception end it.
            return true;
        }
    }

    IEnumerator CoroutineWrapper(IEnumerator coroutine, CoroutineWrapperParam param)
    {
        if (SafeMoveNext(coroutine))
        {
            param.started = true;
            do
            {
                yield return coroutine.Current;
            }
            while (SafeMoveNext(coroutine));
        }
        // Only recorded coroutines are removed; one that never yielded has no key.
        if (param.started)
        {
            RemoveCoroutine(param.key);
        }
    }

    private void AddCoroutine(Coroutine key, IEnumerator coroutine)
    {
        _coroutines.Add(key, coroutine);
    }

    private void RemoveCoroutine(Coroutine key)
    {
        IEnumerator outCoroutine;
        if (_coroutines.TryGetValue(key, out outCoroutine))
        {
            _coroutines.Remove(key);
        }
    }

    private void StopAll()
    {
        // Keys are copied first because Stop removes entries from the dictionary.
        var keys = new List<Coroutine>(_coroutines.Keys);
        int count = keys.Count;
        if (count > 0)
        {
            Debug.LogWarningFormat("[CoroutineRunner] stop {0} runned coroutines", count);
        }
        for (int i = 0; i < keys.Count; i++)
        {
            Stop(keys[i]);
        }
    }

    IEnumerator ExecuteAtNextFrameCoroutine(Action action)
    {
        yield return null;
        action();
    }

    IEnumerator ExecuteAtEndOfFrameCoroutine(Action action)
    {
        yield return new WaitForEndOfFrame();
        action();
    }

    IEnumerator ExecuteAtEndOfTimeCoroutine(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }

    public static IEnumerator ExecuteAfterSecondsCoroutine(Action action, float delay)
    {
        yield return new WaitForSeconds(delay);
        action();
    }

    public Coroutine ExecuteAfterSeconds(Action action, float delay)
    {
        var coroutine = ExecuteAfterSecondsCoroutine(action, delay);
        return Start(coroutine);
    }

    class CoroutineWrapperParam
    {
        public bool started;
        public Coroutine key;
    }

    private DontDestroyOnLoadGO _coroutineMonobeh;
    readonly Dictionary<Coroutine, IEnumerator> _coroutines = new Dictionary<Coroutine, IEnumerator>();
}
