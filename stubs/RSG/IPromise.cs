// Stand-in for RSG's IPromise (C-Sharp-Promise): a promise without a value, working.
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);

        IPromise Then(Action onResolved, Action<Exception> onRejected);

        IPromise Then(Func<IPromise> onResolved);

        IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved);

        IPromise<ConvertedT> Then<ConvertedT>(Func<IPromise<ConvertedT>> onResolved, Func<Exception, IPromise<ConvertedT>> onRejected);

        IPromise ThenAll(Func<IEnumerable<IPromise>> chain);

        IPromise Catch(Action<Exception> onRejected);

        IPromise Finally(Action onComplete);

        IPromise Progress(Action<float> onProgress);

        void Done();

        void Done(Action onResolved);

        void Done(Action onResolved, Action<Exception> onRejected);
    }
}
