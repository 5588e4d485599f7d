// Stand-in for RSG's IPromise<PromisedT> (C-Sharp-Promise): a promise of a value, working.
using System;

namespace RSG
{
    public interface IPromise<PromisedT>
    {
        IPromise Then(Action<PromisedT> onResolved);

        IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected);

        IPromise Then(Func<PromisedT, IPromise> onResolved);

        IPromise Then(Func<PromisedT, IPromise> onResolved, Action<Exception> onRejected);

        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved);

        IPromise<ConvertedT> Then<ConvertedT>(Func<PromisedT, IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected);

        IPromise<PromisedT> Catch(Action<Exception> onRejected);

        IPromise<PromisedT> Catch(Func<Exception, PromisedT> onRejected);

        IPromise<PromisedT> Finally(Action onComplete);

        IPromise<PromisedT> Progress(Action<float> onProgress);

        void Done();
    }
}
