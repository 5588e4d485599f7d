/*
 * Schedules one-shot or repeating actions with millisecond delays, and returns IDisposable
 * handles.
 */
using System;

namespace FullMetalMonsters.GameServer
{
    public interface ITaskScheduller
    {
        IDisposable ScheduleOnInterval(Action task, long firstMs, long periodMs);

        IDisposable Schedule(Action task, long firstMs);
    }
}
