/*
 * Clock abstraction whose current time can be read and overridden with SetTime.
 */
using System;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Shared.Commands;

namespace FullMetalMonsters.Meta.Shared
{
    public interface ITimeProvider
    {
        DateTime GetNow();
        void SetTime(DateTime now);
    }
}
