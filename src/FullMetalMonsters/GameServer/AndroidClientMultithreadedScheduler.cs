/*
 * Schedules tasks as coroutines through a DisposableCoroutineRunner instead of on threads, turning
 * millisecond delays into seconds and logging, not propagating, any exception a task throws. Each
 * task gets a BoolDisposable kept in a list; it is handed to the runner for periodic tasks and
 * checked before the run for one-shot tasks, and disposing the scheduler disposes every one of
 * them.
 */
using FullMetalMonsters.Core;
using static FullMetalMonsters.Core.DisposableExt;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FullMetalMonsters.GameServer
{
    //Shameful, but while Android app works in Headless mode, there's no need for it to use multithreading - just stall coroutine
    public class AndroidClientMultithreadedScheduler : ITaskScheduller
    {
        DisposableCoroutineRunner _coroutineRunner;
        /// <summary>
        /// Flags handed out so far; entries are only removed in Dispose, so the whole set can be
        /// cancelled at once.
        /// </summary>
        List<BoolDisposable> _disposables = new List<BoolDisposable>();
        public AndroidClientMultithreadedScheduler(DisposableCoroutineRunner coroutineRunner)
        {
            _coroutineRunner = coroutineRunner;
        }
        public IDisposable ScheduleOnInterval(Action task, long firstMs, long periodMs)
        {
            BoolDisposable disposable = new BoolDisposable();
            // Milliseconds become seconds for the runner, e.g. firstMs 1500 and periodMs 250 give
            // 1.5 and 0.25.
            _coroutineRunner.ExecutePeriodicalyAfterSeconds(() => {
                // Catching here keeps a failing run from escaping into the runner; the exception
                // is only logged.
                try
                {
                    task();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                }
            },firstMs / 1000.0f, periodMs / 1000.0f, disposable);
            _disposables.Add(disposable);
            return disposable;
        }
        public IDisposable Schedule(Action task, long firstMs)
        {
            BoolDisposable disposable = new BoolDisposable();
            _disposables.Add(disposable);
            float firstTime = firstMs / 1000.0f;
            _coroutineRunner.ExecuteAfterSeconds(() => 
            {
                // The flag is read when the delay ends, so disposing the scheduler before then
                // stops the task from running.
                if (!disposable.Disposed)
                {
                    try
                    {
                        task();
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }
            
            , firstTime);

            return DisposableExt.Create(()=> { });
        }

        public void Dispose()
        {
            // Only the flags are set; clearing the list afterwards lets the same scheduler accept
            // new tasks with a fresh set.
            _disposables.ForEach(disp => disp.Dispose());
            _disposables.Clear();
        }
    }

}
