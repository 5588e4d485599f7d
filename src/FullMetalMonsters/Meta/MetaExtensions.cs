/*
 * Extension helpers for the meta layer. They turn coroutines and timers into promises, fetch and
 * bind the first config of a type, and handle gRPC calls. Handle turns an AsyncUnaryCall into an
 * RSG promise: it waits for the response headers, then the response, and runs callbacks and
 * settlement on the dispatcher. Failures go through CheckGrpcError, which unwraps aggregate
 * exceptions, reads the error code and message from the RPC trailers, logs them and reports them
 * to analytics. ChannelsMap must already hold the client's channel before Handle is called,
 * because it is read with the indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using Grpc.Core;
using RSG;
using Zenject;
using LogType = UnityEngine.LogType;

namespace FullMetalMonsters.Meta
{
    public static class MetaExtensions
    {
        #region ChannelsMap

        /// <summary>
        /// Maps each gRPC client to its channel so errors can report the channel target; Handle
        /// throws KeyNotFoundException for a client that is not in the map.
        /// </summary>
        internal static Dictionary<ClientBase, Channel> ChannelsMap = new Dictionary<ClientBase, Channel>();

        #endregion

        #region CoroutineRunner

        /// <summary>
        /// Resolves after the given seconds via ExecuteAfterSeconds; there is no rejection path.
        /// </summary>
        public static IPromise StartPromiseTimer(this CoroutineRunner coroutineRunner, float seconds)
        {
            var result = new Promise();
            coroutineRunner.ExecuteAfterSeconds(() => result.Resolve(), seconds);
            return result;
        }

        public static IPromise ToPromise(this CoroutineRunner coroutineRunner, IEnumerator coroutine)
        {
            var res = new Promise();
            coroutineRunner.Start(PromiseCoroutine(res, coroutine));
            return res;
        }

        private static IEnumerator PromiseCoroutine(IPendingPromise promise, IEnumerator corouitne)
        {
            // Yielding the nested enumerator makes the runner finish it before Resolve runs.
            yield return corouitne;
            promise.Resolve();
        }

        #endregion

        #region Config

        /// <summary>
        /// Returns the first config of type TData, or null when there is none, since FirstOrDefault
        /// on a reference type yields null.
        /// </summary>
        public static TData GetAny<TData>(this ConfigService configService)
            where TData : class
            => configService.GetAll<TData>().FirstOrDefault();

        /// <summary>
        /// Binds TData to a factory that asks ConfigService for it when it is resolved; the caller
        /// sets the scope on the returned binder.
        /// </summary>
        public static ScopeConcreteIdArgConditionCopyNonLazyBinder BindConfigSingleton<TData>(
            this DiContainer container) where TData : class
            => container.Bind<TData>().FromMethod(ctx =>
               {
                   var configService = ctx.Container.Resolve<ConfigService>();
                   return configService.GetAny<TData>();
               }
            );

        #endregion

        #region Grpc

        public static void CheckGrpcError(this AnalyticsDataProvider adp, Exception e, Channel channel)
        {
            // A null exception, and any type other than AggregateException or RpcException, is
            // ignored.
            if (e != null)
            {
                switch (e)
                {
                    case AggregateException ae:
                        // Recursing reports each inner failure on its own, including nested
                        // aggregates.
                        foreach (var exception in ae.InnerExceptions)
                        {
                            CheckGrpcError(adp, exception, channel);
                        }

                        break;
                    case RpcException rpcException:
                        // These keep 0 and empty when the trailers lack the matching keys.
                        var code = 0;
                        var details = string.Empty;
                        foreach (var entry in rpcException.Trailers)
                        {
                            switch (entry.Key)
                            {
                                case "rpc-error-code-bin":
                                    // Reads the first four bytes as an int in the host's byte
                                    // order; for example, bytes 01 00 00 00 give 1 on a
                                    // little-endian machine.
                                    code = BitConverter.ToInt32(entry.ValueBytes, 0);
                                    break;
                                case "rpc-error-message":
                                    details = entry.Value;
                                    break;
                            }
                        }

                        var message = $"Code={code}, Details:{details}";
                        UnityEngine.Debug.LogError(message);
                        // Analytics receives the channel target or "Unknown", the status text, and
                        // the combined message only when details were present.
                        adp.GrpcError(channel?.Target ?? "Unknown", rpcException?.Status.ToString(),
                            string.IsNullOrEmpty(details) ? null : message);
                        break;
                }
            }
        }

        public static IPromise Handle<T>(this AsyncUnaryCall<T> asyncUnaryCall,
            Dispatcher dispatcher,
            ClientBase clientBase,
            Action<T, Metadata> handleResponse,
            Action<Exception, Metadata> handleError)
        {
            // Headers are awaited first, then the response. Result is rejected with the header
            // error, the response error, or an exception from handleResponse, and resolved after
            // handleResponse succeeds.
            var result = new Promise();
            var channel = ChannelsMap[clientBase];
            // Captured by the later steps; it stays null when the headers fail.
            Metadata meta = null;
            var headersFailed = false;
            asyncUnaryCall.ResponseHeadersAsync.ToPromise().Then(m => { meta = m; },
                    exception =>
                 {
                     // A header failure rejects result here; the response step still runs
                     // afterwards but does not report its error again.
                     headersFailed = true;
                     dispatcher.Invoke(() =>
                     {
                         CheckGrpcError(Utils.TryToResolve<AnalyticsDataProvider>(), exception, channel);
                         handleError(exception, meta);
                         result.Reject(exception);
                     });
                 })
                .Then(() => asyncUnaryCall.ResponseAsync.ToPromise())
                .Then(r => dispatcher.Invoke(() =>
                     {
                         // An exception from handleResponse rejects result instead of escaping
                         // into the promise chain.
                         try
                         {
                             handleResponse(r, meta);
                             result.Resolve();
                         }
                         catch (Exception e)
                         {
                             result.Reject(e);
                         }
                     }),
                    exception =>
                     {
                         if (headersFailed)
                             return;
                         dispatcher.Invoke(() =>
                         {
                             // Scans the response headers for the same error keys CheckGrpcError
                             // reads; a nonzero code is only logged here.
                             if (meta != null)
                             {
                                 var code = 0;
                                 var errors = string.Empty;
                                 foreach (var metadataEntry in meta)
                                 {
                                     switch (metadataEntry.Key)
                                     {
                                         case "rpc-error-code-bin":
                                             code = BitConverter.ToInt32(metadataEntry.ValueBytes, 0);
                                             break;
                                         case "rpc-error-message":
                                             errors = metadataEntry.Value;
                                             break;
                                     }
                                 }

                                 if (code != 0)
                                 {
                                     UnityEngine.Debug.Log($"Commands: Response headers has errors {code}, {errors}");
                                 }
                             }

                             CheckGrpcError(Utils.TryToResolve<AnalyticsDataProvider>(), exception, channel);
                             handleError(exception, meta);
                             result.Reject(exception);
                         });
                     }).Catch(e => dispatcher.Invoke(() =>
                     {
                         // Catches anything the earlier handlers let through; the state check
                         // keeps result from being settled a second time.
                         if (result.CurState == PromiseState.Pending)
                             result.Reject(e);
                     }))
                .Done();
            return result;
        }

        /// <summary>
        /// On success OnCompleted resolves with the task's value; on a fault the OnlyOnFaulted
        /// continuation rejects with task.Exception, an AggregateException that CheckGrpcError
        /// unwraps into its inner exceptions.
        /// </summary>
        private static IPromise<T> ToPromise<T>(this Task<T> task)
        {
            var result = new Promise<T>();
            var awaiter = task.GetAwaiter();
            awaiter.OnCompleted(() => { result.Resolve(awaiter.GetResult()); });
            task.ContinueWith((t) => { result.Reject(task.Exception); }, TaskContinuationOptions.OnlyOnFaulted);
            return result;
        }

        #endregion
    }
}
