// Stand-in for RSG's Promise (C-Sharp-Promise): a promise without a value and the static combinators, working; callbacks run synchronously.
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
    public class Promise : IPromise, IPendingPromise
    {
        private readonly Settlement<bool> _core = new Settlement<bool>();

        public static event EventHandler<ExceptionEventArgs> UnhandledException;

        public PromiseState CurState
        {
            get { return _core.State; }
        }

        public static IPromise Resolved()
        {
            var promise = new Promise();
            promise.Resolve();
            return promise;
        }

        public static IPromise Rejected(Exception ex)
        {
            var promise = new Promise();
            promise.Reject(ex);
            return promise;
        }

        public static IPromise All(params IPromise[] promises)
        {
            var result = new Promise();
            var remaining = promises.Length;
            var progress = new float[promises.Length];
            if (remaining == 0)
            {
                result.Resolve();
            }
            for (var i = 0; i < promises.Length; i++)
            {
                var index = i;
                promises[i]
                    .Progress(p =>
                    {
                        progress[index] = p;
                        if (result.CurState == PromiseState.Pending)
                        {
                            result.ReportProgress(progress.Average());
                        }
                    })
                    .Then(() =>
                    {
                        progress[index] = 1f;
                        if (--remaining == 0 && result.CurState == PromiseState.Pending)
                        {
                            result.Resolve();
                        }
                    }, ex =>
                    {
                        if (result.CurState == PromiseState.Pending)
                        {
                            result.Reject(ex);
                        }
                    });
            }
            return result;
        }

        /// <summary>
        /// Race attaches no progress listener, so its result reports no progress in this stub,
        /// unlike RSG, whose Race reports the highest progress among its inputs.
        /// </summary>
        public static IPromise Race(params IPromise[] promises)
        {
            if (promises.Length == 0)
            {
                throw new InvalidOperationException("At least 1 input promise must be provided for Race");
            }
            var result = new Promise();
            foreach (var promise in promises)
            {
                promise.Then(() =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Resolve();
                    }
                }, ex =>
                {
                    if (result.CurState == PromiseState.Pending)
                    {
                        result.Reject(ex);
                    }
                });
            }
            return result;
        }

        public static IPromise Sequence(params Func<IPromise>[] fns)
        {
            return Sequence((IEnumerable<Func<IPromise>>)fns);
        }

        public static IPromise Sequence(IEnumerable<Func<IPromise>> fns)
        {
            var result = new Promise();
            var steps = fns.ToList();
            var chain = Resolved();
            for (var i = 0; i < steps.Count; i++)
            {
                var index = i;
                chain = chain.Then(() =>
                {
                    result.ReportProgress((float)index / steps.Count);
                    return steps[index]().Progress(p => result.ReportProgress((index + p) / steps.Count));
                });
            }
            chain.Then(result.Resolve, result.Reject);
            return result;
        }

        public void Resolve()
        {
            _core.Resolve(true);
        }

        public void Reject(Exception ex)
        {
            _core.Reject(ex);
        }

        public void ReportProgress(float progress)
        {
            _core.Report(progress);
        }

        public IPromise Then(Action onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Action onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            _core.Listen(
                _ => Guard(result.Reject, () =>
                {
                    // A null onResolved throws here, and Guard then rejects the result in this
                    // stub, unlike RSG, which skips a null callback and resolves the result.
                    onResolved();
                    result.Resolve();
                }),
                ex => Guard(result.Reject, () =>
                {
                    if (onRejected == null)
                    {
                        result.Reject(ex);
                        return;
                    }
                    onRejected(ex);
                    result.Resolve();
                }),
                result.ReportProgress);
            return result;
        }

        public IPromise Then(Func<IPromise> onResolved)
        {
            var result = new Promise();
            // A null onResolved throws inside Guard and rejects the result in this stub, unlike
            // RSG, which resolves the result when no callback is given.
            _core.Listen(
                _ => Guard(result.Reject, () => onResolved().Progress(result.ReportProgress).Then(result.Resolve, result.Reject)),
                result.Reject,
                result.ReportProgress);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected)
        {
            var result = new Promise<ConvertedT>();
            _core.Listen(
                _ => Guard(result.Reject, () => onResolved().Progress(result.ReportProgress).Then(result.Resolve, result.Reject)),
                ex => Guard(result.Reject, () =>
                {
                    if (onRejected == null)
                    {
                        result.Reject(ex);
                        return;
                    }
                    onRejected(ex).Then(result.Resolve, result.Reject);
                }),
                result.ReportProgress);
            return result;
        }

        public IPromise ThenAll(Func<IEnumerable<IPromise>> chain)
        {
            return Then(() => All(chain().ToArray()));
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            _core.Listen(
                _ => result.Resolve(),
                ex => Guard(result.Reject, () =>
                {
                    onRejected(ex);
                    result.Resolve();
                }),
                result.ReportProgress);
            return result;
        }

        public IPromise Finally(Action onComplete)
        {
            var result = new Promise();
            _core.Listen(
                _ => Guard(result.Reject, () =>
                {
                    onComplete();
                    result.Resolve();
                }),
                ex => Guard(result.Reject, () =>
                {
                    onComplete();
                    result.Reject(ex);
                }),
                result.ReportProgress);
            return result;
        }

        public IPromise Progress(Action<float> onProgress)
        {
            _core.ListenProgress(onProgress);
            return this;
        }

        public void Done()
        {
            Catch(ex => PropagateUnhandledException(this, ex));
        }

        public void Done(Action onResolved)
        {
            Then(onResolved).Done();
        }

        public void Done(Action onResolved, Action<Exception> onRejected)
        {
            Then(onResolved, onRejected).Done();
        }

        internal static void Guard(Action<Exception> reject, Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception ex)
            {
                reject(ex);
            }
        }

        internal static void PropagateUnhandledException(object sender, Exception ex)
        {
            UnhandledException?.Invoke(sender, new ExceptionEventArgs(ex));
        }
    }
}
