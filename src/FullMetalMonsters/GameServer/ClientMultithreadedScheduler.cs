/*
 * Runs each scheduled task on its own new thread that sleeps for the first delay, then runs the
 * task once or in a loop, logging any exception through Unity's Debug.LogException. Every task
 * gets a BoolDisposable whose flag the thread checks before each run. The scheduler keeps both the
 * threads and the flags so that Dispose can set every flag and then abort any thread that is still
 * alive.
 */
using FullMetalMonsters.Core;
using static FullMetalMonsters.Core.DisposableExt;
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace FullMetalMonsters.GameServer
{
    public class ClientMultithreadedScheduler : ITaskScheduller
    {
        List<Thread> _threadsAlive = new List<Thread>();
        List<BoolDisposable> _disposables = new List<BoolDisposable>();
        public IDisposable ScheduleOnInterval(Action task, long firstMs, long periodMs)
        {          
            BoolDisposable boolDisposable = new BoolDisposable();
            Thread thread = new Thread(() => {
                Thread.Sleep((int)firstMs);
                // The flag is only read between runs, so a disposed task's thread can stay asleep
                // for up to periodMs before it exits.
                while (!boolDisposable.Disposed)
                {
                    try
                    {
                        task();

                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogException(ex);
                    }
                    // The sleep follows the task, so runs start periodMs after the previous one
                    // ends: a 40 ms task with periodMs 100 repeats every 140 ms.
                    Thread.Sleep((int)periodMs);
                }
            });
            _disposables.Add(boolDisposable);
            _threadsAlive.Add(thread);
            thread.Start();
            return boolDisposable;
        }
        public IDisposable Schedule(Action task, long firstMs)
        {
            BoolDisposable boolDisposable = new BoolDisposable();
            Thread thread = new Thread(() => {
                Thread.Sleep((int)firstMs);
                if (!boolDisposable.Disposed)
                {
                    try
                    {
                        task();
                    }
                    catch (Exception ex)
                    {
                        UnityEngine.Debug.LogException(ex);
                    }
                }

            });
            _threadsAlive.Add(thread);
            _disposables.Add(boolDisposable);
            thread.Start();
            return boolDisposable;
        }

        public void Dispose()
        {
            _disposables.ForEach(disp => disp.Dispose());
            // Flags are set first, so a thread that wakes before it is aborted still sees the
            // cancel and skips its run.
            _threadsAlive.ForEach(thr => { if (thr.IsAlive) { thr.Abort(); } });
            _disposables.Clear();
            _threadsAlive.Clear();
        }
    }
}
