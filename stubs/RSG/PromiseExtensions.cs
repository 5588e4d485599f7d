// Stand-in for RSG's value-transforming Then (C-Sharp-Promise), working. It is an extension so that the instance Then overloads win
// whenever they apply (a lambda returning a promise, or a statement lambda), which is how the callers were compiled.
using System;

namespace RSG
{
    public static class PromiseExtensions
    {
        public static IPromise<ConvertedT> Then<PromisedT, ConvertedT>(this IPromise<PromisedT> promise, Func<PromisedT, ConvertedT> transform)
        {
            return promise.Then(value => Promise<ConvertedT>.Resolved(transform(value)));
        }
    }
}
