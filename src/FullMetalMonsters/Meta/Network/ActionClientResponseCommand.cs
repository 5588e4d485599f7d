/*
 * Sends one profile command to the server as a gRPC unary call. Start builds the request from the
 * command and routes the call's outcome through the dispatcher and client. On success it hands the
 * reply to the handler and then triggers a profile update. On failure it reads error metadata and,
 * for a nonzero code, throws a CommandProcessException.
 */
using System;
using Grpc.Core;
using RSG;
using UnityEngine;

namespace FullMetalMonsters.Meta.Network
{
    /// <summary>
    /// Like ConcreteCommandExecution, but the server reply is applied to the profile by the given
    /// handler instead of being copied onto the command.
    /// </summary>
    class ActionClientResponseCommand<TCommand, TRequest, TResponse> : IClientCommandExecution
        where TCommand : Shared.Commands.BaseProfileCommand
        where TRequest : new()
        where TResponse : new()
    {
        private readonly Func<TRequest, AsyncUnaryCall<TResponse>> _method;
        private readonly Shared.Commands.ExecutionContext _executionContext;
        private readonly Dispatcher _dispatcher;
        private readonly Action<TCommand, TResponse, Shared.Commands.ExecutionContext> _handler;
        private readonly ClientBase _clientBase;

        public ActionClientResponseCommand(Func<TRequest, AsyncUnaryCall<TResponse>> method,
            Shared.Commands.ExecutionContext executionContext, Dispatcher dispatcher,
            Action<TCommand, TResponse, Shared.Commands.ExecutionContext> handler, ClientBase clientBase)
        {
            _method = method;
            _executionContext = executionContext;
            _dispatcher = dispatcher;
            _handler = handler;
            _clientBase = clientBase;
        }

        public IPromise Start(Shared.Commands.BaseProfileCommand command)
        {
            Debug.LogFormat("Commands: Send request for {0} on client", command);
            var request = Shared.Commands.CommandsExtension.CreateRequest<TRequest>(command);
            return _method.Invoke(request).Handle(_dispatcher, _clientBase, (response, meta) =>
            {
                // The cast assumes the command given to Start is a TCommand; any other type throws
                // InvalidCastException. The handler runs before TriggerUpdate, so listeners see
                // the already changed profile.
                _handler((TCommand) command, response, _executionContext);
                _executionContext.ProfileProvider.TriggerUpdate();
            }, (exception, meta) =>
            {
                // Without metadata there is no error code to read, so the exception received is
                // thrown again.
                if (meta == null)
                    throw exception;
                var errorCode = 0;
                var errorMessage = string.Empty;
                foreach (var entry in meta)
                {
                    // The code arrives as binary metadata and is read as a 32-bit integer from its
                    // first four bytes, in the machine's byte order. The message arrives as a text
                    // entry.
                    if (entry.Key == "rpc-error-code-bin")
                        errorCode = BitConverter.ToInt32(entry.ValueBytes, 0);
                    else if (entry.Key == "rpc-error-message")
                        errorMessage = entry.Value;
                }

                // A zero code, or one absent from the metadata, throws nothing from this callback.
                if (errorCode != 0)
                    throw new CommandProcessException(command, errorCode, errorMessage);
            });
        }
    }
}
