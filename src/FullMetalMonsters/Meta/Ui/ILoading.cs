/*
 * Disposable loader that takes float progress reports and watches a promise through Look, which
 * returns a promise.
 */
using System;
using RSG;
// ReSharper disable InconsistentNaming

namespace FullMetalMonsters.Meta.Ui
{
    public interface ILoading : IDisposable
    {
        void ReportProgress(float progress);
        IPromise Look(IPromise promise);
    }
}
