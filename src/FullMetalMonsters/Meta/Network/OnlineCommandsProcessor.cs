/*
 * Queues profile commands and sends them to the server one after another. The constructor
 * registers one executor for each command type. Each executor wraps a gRPC client method found by
 * reflection. Most use ConcreteCommandExecution, and the two ads commands use
 * ActionClientResponseCommand with a handler from the hard-response processor. PushCommand only
 * queues a command and returns a pending promise. Tick moves the queue into a promise chain in
 * which each command starts after the previous step resolves. Each caller's promise is settled
 * through the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Advertisement;
using FullMetalMonsters.Meta.Protocol;
using Grpc.Core;
using Zenject;
using RSG;
using ProfileService = FullMetalMonsters.Meta.Protocol.ProfileService.ProfileServiceClient;
using Adv = FullMetalMonsters.Meta.Protocol.AdsService.AdsServiceClient;
using UnityEngine;


namespace FullMetalMonsters.Meta.Network
{
    internal class OnlineCommandsProcessor : Shared.ICommandsQueue, ITickable
    {
        private readonly ApplicationConfig _applicationConfig;

        /// <summary>
        /// Each queued command is paired with the promise handed back to its caller. PushCommand
        /// fills this list and Tick empties it.
        /// </summary>
        private readonly List<KeyValuePair<Shared.Commands.BaseProfileCommand, Promise>> _commands =
            new List<KeyValuePair<Shared.Commands.BaseProfileCommand, Promise>>();

        private readonly Shared.Commands.ExecutionContext _executionContext;

        /// <summary>
        /// The key is the command's exact runtime type, because lookup uses command.GetType(). A
        /// command whose type has no entry throws KeyNotFoundException when its turn comes.
        /// </summary>
        private readonly Dictionary<Type, IClientCommandExecution> _processors =
            new Dictionary<Type, IClientCommandExecution>();
        
        private readonly Dispatcher _dispatcher;

        public OnlineCommandsProcessor(Shared.IProfileProvider profileProvider, ConfigService config,
            Shared.ITimeProvider time,
            Shared.IProtocolMetaProvider metaProvider,
            ProfileService profileService, CheatsProfileService.CheatsProfileServiceClient cheatsProfileService,
            Adv adsService, ApplicationConfig applicationConfig, Dispatcher dispatcher, IProfileHardResponseProcessor hardProcessor)
        {
            _applicationConfig = applicationConfig;
            _dispatcher = dispatcher;
            _executionContext = new Shared.Commands.ExecutionContext(profileProvider, config, time);

            // The service is passed twice: once as the object searched by reflection, once as the
            // ClientBase handed to the executor. Dictionary.Add throws if a command type is
            // registered twice.
            AddCommandProcessor<Shared.Commands.BuyItemCommand, BuyItemRequest, BuyItemResponse>(profileService,
                metaProvider, profileService);

            AddCommandProcessor<Shared.Commands.ChangeDinoCommand, ChangeDinoRequest, ChangeDinoResponse>(profileService,
                metaProvider, profileService);

            AddCommandProcessor<Shared.Commands.ChangeNicknameCommand, ChangeNicknameRequest, ChangeNicknameResponse>(profileService,
                metaProvider, profileService);

            AddCommandProcessor<Shared.Commands.CheckNicknameCommand, CheckNickNameRequest, CheckNicknameResponse>(profileService,
                metaProvider, profileService);

            AddCommandProcessor<Shared.Commands.EquipWeaponCommand, EquipWeaponRequest, EquipWeaponResponse>(profileService,
                metaProvider, profileService);
            AddCommandProcessor<Shared.Commands.UnequipWeaponCommand, UnequipWeaponRequest, UnequipWeaponResponse>(
                profileService, metaProvider, profileService);
            AddCommandProcessor<Shared.Commands.UpgradeItemCommand, UpgradeItemRequest, UpgradeItemResponse>(profileService,
                metaProvider, profileService);
            AddCommandProcessor<Shared.Commands.SkipUpgradeCommand, SkipUpgradeRequest, SkipUpgradeResponse>(profileService,
                metaProvider, profileService);

            // Cheat commands are sent through the cheats client instead of the profile client.
            AddCommandProcessor<Shared.Commands.CheatAddCurrency, CheatAddCurrencyRequest, CheatAddCurrencyResponse>(
                cheatsProfileService, metaProvider, cheatsProfileService);
            // CheatAddItem reuses the buy-item message types, so reflection picks the cheats
            // client's method with that request/response signature.
            AddCommandProcessor<Shared.Commands.CheatAddItem, BuyItemRequest, BuyItemResponse>(cheatsProfileService,
                metaProvider, cheatsProfileService);
            AddCommandProcessor<Shared.Commands.CheatRandomizeProfile, CheatRandomProfileRequest, CheatRandomProfileResponse>(
                cheatsProfileService, metaProvider, cheatsProfileService);
            AddCommandProcessor<Shared.Commands.CheatReplaceProfile, CheatReplaceProfileRequest, CheatReplaceProfileResponse>(
                cheatsProfileService, metaProvider, cheatsProfileService);
            
            // The ads commands get handler-based executors, so their responses go to the
            // hard-response processor's handlers.
            AddCommandProcessor<Shared.Commands.IncreaseBattleRewardCommand, BattleRequestDto,
                Matchmaking.Protocol.CalculatedBattleResultDto>(
                adsService, metaProvider, hardProcessor.IncreaseBattleResultHandler, adsService);
            
            AddCommandProcessor<Shared.Commands.UpgradeBoostCommand, UpgradeBoostRequestDto,
                UpgradeBoostResponseDto>(adsService, metaProvider, hardProcessor.UpgradeBoostHandler, adsService);
        }

        /// <summary>
        /// Finds a public instance method on the service that returns
        /// AsyncUnaryCall&lt;TResponse&gt; and takes (TRequest, CallOptions). The first match in
        /// GetMethods order wins. Each call of the returned delegate builds fresh options. For
        /// example, with RequestWaitTimeLimit 10 the deadline is UtcNow plus 10 seconds, measured
        /// when the request is sent, not at registration.
        /// </summary>
        private Func<TRequest,AsyncUnaryCall<TResponse>> GetCall<TRequest, TResponse>(
            object service, Shared.IProtocolMetaProvider metaProvider)
            where TRequest : new()
            where TResponse : new()
        {
            var methods = service.GetType().GetMethods(System.Reflection.BindingFlags.Public |
                                                       System.Reflection.BindingFlags.Instance);
            for (var i = 0; i < methods.Length; i++)
            {
                var method = methods[i];
                if (method.ReturnType != typeof(AsyncUnaryCall<TResponse>)) 
                    continue;
                
                var parameters = method.GetParameters();
                // Generated gRPC clients also have an overload with separate headers, deadline and
                // cancellation token. Requiring exactly two parameters selects the CallOptions
                // overload.
                if (parameters.Length != 2)
                    continue;
                if (parameters[0].ParameterType != typeof(TRequest))
                    continue;
                if (parameters[1].ParameterType != typeof(CallOptions))
                    continue;
                
                // method is declared inside the loop, so the lambda captures this iteration's
                // match.
                return request => (AsyncUnaryCall<TResponse>) method.Invoke(service,
                    new object[]
                    {
                        request,
                        new CallOptions(metaProvider.GetMetadata(),
                                DateTime.UtcNow +
                                TimeSpan.FromSeconds(_applicationConfig.RequestWaitTimeLimit), default(System.Threading.CancellationToken), null)
                            .WithWaitForReady(true)
                    });
            }

            // GetCall runs during registration, so a missing method makes the constructor throw.
            throw new Exception("Service all for " + typeof(TRequest).Name + "->" + typeof(TResponse).Name +
                                " not implemented");
        }

        private void AddCommandProcessor<TCommand, TRequest, TResponse>(object service,
            Shared.IProtocolMetaProvider metaProvider, Action<TCommand, TResponse, Shared.Commands.ExecutionContext> handler, ClientBase clientBase)
            where TCommand : Shared.Commands.BaseProfileCommand
            where TRequest : new()
            where TResponse : new()
        {
            _processors.Add(typeof(TCommand),
                new ActionClientResponseCommand<TCommand, TRequest, TResponse>(GetCall<TRequest, TResponse>(service, metaProvider),
                    _executionContext, _dispatcher, handler, clientBase));
        }

        private void AddCommandProcessor<TCommand, TRequest, TResponse>(object service,
            Shared.IProtocolMetaProvider metaProvider, ClientBase clientBase)
            where TCommand : Shared.Commands.BaseProfileCommand
            where TRequest : new()
            where TResponse : new()
        {
            _processors.Add(typeof(TCommand),
                new ConcreteCommandExecution<TRequest, TResponse>(GetCall<TRequest, TResponse>(service, metaProvider),
                        _executionContext, _dispatcher, clientBase));
        }

        /// <summary>
        /// Nothing is sent here; the command waits for the next Tick. Pushing the same command
        /// twice queues it twice.
        /// </summary>
        public IPromise PushCommand<TCommand>(TCommand command) where TCommand : Shared.Commands.BaseProfileCommand
        {
            var commandPromise = new Promise();
            _commands.Add( new KeyValuePair<Shared.Commands.BaseProfileCommand, Promise>(command, commandPromise));
            return commandPromise;
        }

        public void Tick()
        {
            if (!_commands.Any())
                return;

            // The batch is copied first, so clearing the queue right afterwards does not drop
            // commands from it.
            StartExecuteCommands(_commands);
            _commands.Clear();
        }

        /// <summary>
        /// Each call builds its own chain, so batches from different Ticks are not ordered against
        /// each other. A later batch can start while an earlier one is still running.
        /// </summary>
        private void StartExecuteCommands(
            IEnumerable<KeyValuePair<Shared.Commands.BaseProfileCommand, Promise>> commandsToExecute)
        {
            // The loop runs over a private copy, so changes to _commands during or after it do not
            // affect this batch.
            var commands =
                new List<KeyValuePair<Shared.Commands.BaseProfileCommand, Promise>>(commandsToExecute);

            // promise holds the tail of the chain and stays null until the first command is
            // started.
            IPromise promise = null;
            foreach (var pair in commands)
            {
                var command = pair.Key;
                var commandPromise = pair.Value;


                // Later commands start only inside Then, once the previous step resolves. For a
                // batch [A, B, C], A is sent now, B when A's step resolves, and C when B's step
                // resolves.
                if (promise != null)
                {
                    promise = promise.Then(() =>
                    {
                        Debug.LogFormat("Commands: Start process {0} on client", command);

                        return _processors[command.GetType()].Start(command).Then(() =>
                        {
                            Debug.LogFormat("Commands: {0} finished on client", command);
                            // The caller's promise is settled through the dispatcher instead of
                            // directly inside the response callback.
                            _dispatcher.Invoke(commandPromise.Resolve);
                        }, exception =>
                          {
                              Debug.LogFormat("Commands: {0} cancelled on client", command);
                              _dispatcher.Invoke(() => { commandPromise.Reject(exception); });
                          });
                    });
                }
                else
                {
                    // The first command of a batch is sent immediately, synchronously within Tick.
                    Debug.LogFormat("Commands: Start process {0} on client", command);
                    promise = _processors[command.GetType()].Start(command).Then(() =>
                    {
                        Debug.LogFormat("Commands: {0} finished on client", command);
                        _dispatcher.Invoke(commandPromise.Resolve);
                    }, exception =>
                    {
                        Debug.LogFormat("Commands: {0} cancelled on client", command);
                        _dispatcher.Invoke(() => { commandPromise.Reject(exception); });
                    });
                }
            }
        }
    }
}
