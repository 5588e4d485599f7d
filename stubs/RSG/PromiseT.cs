// Stand-in for RSG's Promise<PromisedT> (C-Sharp-Promise): a promise of a value, working; callbacks run synchronously.
using System;

namespace RSG
{
    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        private readonly Settlement<PromisedT> _core = new Settlement<PromisedT>();

        public Promise()
        {
        }

        public Promise(Action<Action<PromisedT>, Action<Exception>> resolver)
        {
            try
            {
                resolver(Resolve, Reject);
            }
            catch (Exception ex)
            {
                Reject(ex);
            }
        }

        public PromiseState CurState
        {
            get { return _core.State; }
        }

        public static IPromise<PromisedT> Resolved(PromisedT value)
        {
            var promise = new Promise<PromisedT>();
            promise.Resolve(value);
            return promise;
        }

        public static IPromise<PromisedT> Rejected(Exception ex)
        {
            var promise = new Promise<PromisedT>();
            promise.Reject(ex);
            return promise;
        }

        public void Resolve(PromisedT value)
        {
            _core.Resolve(value);
        }

        public void Reject(Exception ex)
        {
            _core.Reject(ex);
        }

        public void ReportProgress(float progress)
        {
            _core.Report(progress);
        }

        public IPromise Then(Action<PromisedT> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            _core.Listen(
                value => Promise.Guard(result.Reject, () =>
                {
                    onResolved(value);
                    result.Resolve();
                }),
                ex => Promise.Guard(result.Reject, () =>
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

        public IPromise Then(Func<PromisedT, IPromise> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            _core.Listen(
                value => Promise.Guard(result.Reject, () => onResolved(value).Progress(result.ReportProgress).Then(result.Resolve, result.Reject)),
                ex => Promise.Guard(result.Reject, () =>
                {
                    onRejected?.Invoke(ex);
                    result.Reject(ex);
                }),
                result.ReportProgress);
            return result;
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved)
        {
            return Then(onResolved, null);
        }

        public IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected)
        {
            var result = new Promise<ConvertedT>();
            _core.Listen(
                value => Promise.Guard(result.Reject, () => onResolved(value).Progress(result.ReportProgress).Then(result.Resolve, result.Reject)),
                ex => Promise.Guard(result.Reject, () =>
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

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            return Catch(ex =>
            {
                onRejected(ex);
                return default(PromisedT);
            });
        }

        public IPromise<PromisedT> Catch(Func<Exception, PromisedT> onRejected)
        {
            var result = new Promise<PromisedT>();
            _core.Listen(
                result.Resolve,
                ex => Promise.Guard(result.Reject, () => result.Resolve(onRejected(ex))),
                result.ReportProgress);
            return result;
        }

        public IPromise<PromisedT> Finally(Action onComplete)
        {
            var result = new Promise<PromisedT>();
            _core.Listen(
                value => Promise.Guard(result.Reject, () =>
                {
                    onComplete();
                    result.Resolve(value);
                }),
                ex => Promise.Guard(result.Reject, () =>
                {
                    onComplete();
                    result.Reject(ex);
                }),
                result.ReportProgress);
            return result;
        }

        public IPromise<PromisedT> Progress(Action<float> onProgress)
        {
            _core.ListenProgress(onProgress);
            return this;
        }

        public void Done()
        {
            Catch(ex => Promise.PropagateUnhandledException(this, ex));
        }
    }
}
