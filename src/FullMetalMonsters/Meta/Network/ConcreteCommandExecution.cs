/*
 * Sends one kind of profile command to the server as a gRPC unary call and applies the reply on
 * the client. Start turns the command into a TRequest, sends it through the stored call delegate,
 * and passes the call to Handle with the dispatcher, the client and two callbacks. The success
 * callback applies the response to the shared execution context and then triggers a profile
 * update. The failure callback reads an error code and message from the response metadata and
 * throws them as a CommandProcessException, or rethrows the exception when there is no metadata.
 */
using System;
using Grpc.Core;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Meta.Network
{
    /// <summary>
    /// The new() constraints on both types match those of OnlineCommandsProcessor.GetCall, which
    /// builds the delegate this class is given.
    /// </summary>
    class ConcreteCommandExecution<TRequest, TResponse> : IClientCommandExecution where TRequest : new() where TResponse : new()
    {
        private readonly Func<TRequest, AsyncUnaryCall<TResponse>> _method;
        private readonly Shared.Commands.ExecutionContext _executionContext;
        private readonly Dispatcher _dispatcher;
        private readonly ClientBase _clientBase;


        public ConcreteCommandExecution(Func<TRequest, AsyncUnaryCall<TResponse>> method, Shared.Commands.ExecutionContext executionContext, Dispatcher dispatcher, ClientBase clientBase)
        {
            _method = method;
            _executionContext = executionContext;
            _dispatcher = dispatcher;
            _clientBase = clientBase;
        }

        public IPromise Start(Shared.Commands.BaseProfileCommand command)
        {
            Debug.LogFormat("Commands: Start executing {0} on client", command);

            Debug.LogFormat("Commands: Create request for {0} on client", command);
            var request = Shared.Commands.CommandsExtension.CreateRequest<TRequest>(command);
            
            Debug.LogFormat("Commands: Send request for {0} on client", command);
            var responseCall = _method.Invoke(request);
            
            Debug.LogFormat("Commands: Waiting for response for {0} on client", command);
            // Handle receives two callbacks: the first takes the typed response and its metadata,
            // the second takes the exception and its metadata.
            var promise = responseCall.Handle(_dispatcher, _clientBase, (response, meta) =>
            {
                Debug.LogFormat("Commands: Response received for {0} on client", command);

                Debug.LogFormat("Commands: Handling response for {0} on client", command);
                Shared.Commands.CommandsExtension.Apply(command, response, _executionContext);
                
                Debug.LogFormat("Commands: Updating profile for {0} on client", command);
                // The update is triggered only after Apply, so listeners see the profile with the
                // response already applied.
                _executionContext.ProfileProvider.TriggerUpdate();
                
                Debug.LogFormat("Commands: Profile updated for {0} on client", command);

                // Only BuyItemCommand raises the bought-item notification, and it does so after
                // the general profile update.
                if (command is Shared.Commands.BuyItemCommand)
                {
                    var uid = (command as Shared.Commands.BuyItemCommand).UidItem;
                    _executionContext.ProfileProvider.InvokeBoughtItem(uid);
                    Debug.LogFormat("Commands: Get new item(Uid: {1}) for {0} on client", command, uid);
                }
            }, (exception, meta) =>
            {
                Debug.LogFormat("Commands: Response headers received for {0} on client", command);
                
                // Any metadata here comes from the failed call.
                if (meta != null)
                {
                    var errorCode = 0;
                    var errorMessage = string.Empty;
                    
                    // If a key appears more than once, its last entry wins.
                    foreach (var entry in meta)
                    {
                        switch (entry.Key)
                        {
                            case "rpc-error-code-bin":
                                // The code is the entry's first four bytes, as MetaExtensions reads it.
                                errorCode = BitConverter.ToInt32(entry.ValueBytes, 0);
                                break;
                            case "rpc-error-message":
                                errorMessage = entry.Value;
                                break;
                        }
                    }

                    // A code of zero means no error, so when the headers carry no nonzero code
                    // this callback returns without throwing.
                    if (errorCode != 0)
                    {
                        Debug.LogFormat("Commands: Response headers has erros for {0} on client", command);
                        throw new CommandProcessException(command, errorCode, errorMessage);
                    }
                }
                else
                {
                    throw exception;
                }
            });
            return promise;
        }
    }
}
