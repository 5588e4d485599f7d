#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace FullMetalMonsters.Matchmaking.Protocol {
  /// <summary>
  /// Сервис обработки перфоманса
  /// </summary>
  public static class PerfStatsCollectorService
  {
    /// <summary>
    /// Must match the service's full name in the protobuf schema; the server routes calls by this
    /// name plus the method name.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Matchmaking.Protocol.PerfStatsCollectorService";

    /// <summary>
    /// Marshallers turn messages to and from protobuf bytes; a mismatch with the server's message
    /// types corrupts every call.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto> __Marshaller_StatsRequestDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto> __Marshaller_StatsResponseDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto.Parser.ParseFrom);

    /// <summary>
    /// Unary method: one request, one response, no streaming.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto> __Method_Stats = new grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Stats",
        __Marshaller_StatsRequestDto,
        __Marshaller_StatsResponseDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index into the file's service list; it follows the order the services are declared in the
      // proto file, so reordering there shifts it.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.Services[5]; }
    }

    /// <summary>Base class for server-side implementations.</summary>
    public abstract class PerfStatsCollectorServiceBase
    {
      /// <summary>
      /// Записать результаты нагрузочных тестов
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>The response to send back to the client (wrapped by a task).</returns>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto> Stats(global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto request, grpc::ServerCallContext context)
      {
        // A server that does not override this answers every call with status Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for PerfStatsCollectorService</summary>
    public class PerfStatsCollectorServiceClient : grpc::ClientBase<PerfStatsCollectorServiceClient>
    {
      /// <summary>Creates a new client for PerfStatsCollectorService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public PerfStatsCollectorServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for PerfStatsCollectorService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public PerfStatsCollectorServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected PerfStatsCollectorServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected PerfStatsCollectorServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Записать результаты нагрузочных тестов
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto Stats(global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Folds headers, deadline and token into one CallOptions so both overloads share one path.
        return Stats(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Записать результаты нагрузочных тестов
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto Stats(global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto request, grpc::CallOptions options)
      {
        // Blocks the calling thread until the server replies or the deadline passes; avoid on the
        // Unity main thread.
        return CallInvoker.BlockingUnaryCall(__Method_Stats, null, options, request);
      }
      /// <summary>
      /// Записать результаты нагрузочных тестов
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto> StatsAsync(global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Same folding as the blocking overload, but returns at once without waiting.
        return StatsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Записать результаты нагрузочных тестов
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto> StatsAsync(global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto request, grpc::CallOptions options)
      {
        // The returned call object carries the response task and headers; dispose it to release
        // the call.
        return CallInvoker.AsyncUnaryCall(__Method_Stats, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override PerfStatsCollectorServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // Used by the ClientBase helpers that derive a reconfigured copy of this client.
        return new PerfStatsCollectorServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(PerfStatsCollectorServiceBase serviceImpl)
    {
      // Only this one method is bound, so the server exposes only Stats for this service.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_Stats, serviceImpl.Stats).Build();
    }

  }
  /// <summary>
  /// Сервис регистрации боев между клиентами
  /// </summary>
  public static class ClientBattleRegistryService
  {
    /// <summary>
    /// Must match the full service name in the schema, or the server reports the method as unknown.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Matchmaking.Protocol.ClientBattleRegistryService";

    /// <summary>
    /// Protobuf byte marshallers for the battle registration request and response.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto> __Marshaller_RegisterClientBattleDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto> __Marshaller_RegisterClientBattleResponseDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto.Parser.ParseFrom);

    /// <summary>
    /// Unary call named "ClientBattle"; the name must match the schema.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto, global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto> __Method_ClientBattle = new grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto, global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ClientBattle",
        __Marshaller_RegisterClientBattleDto,
        __Marshaller_RegisterClientBattleResponseDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 6 follows declaration order in the proto file, just after the performance service at
      // 5.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.Services[6]; }
    }

    /// <summary>Base class for server-side implementations.</summary>
    public abstract class ClientBattleRegistryServiceBase
    {
      /// <summary>
      /// Зафиксировать битву между клиентами
      /// </summary>
      /// <param name="request">The request received.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto> ClientBattle(global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto request, grpc::ServerCallContext context)
      {
        // Default answer is Unimplemented until a server subclass overrides it.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for ClientBattleRegistryService</summary>
    public class ClientBattleRegistryServiceClient : grpc::ClientBase<ClientBattleRegistryServiceClient>
    {
      /// <summary>Creates a new client for ClientBattleRegistryService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public ClientBattleRegistryServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for ClientBattleRegistryService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public ClientBattleRegistryServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected ClientBattleRegistryServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected ClientBattleRegistryServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Зафиксировать битву между клиентами
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto ClientBattle(global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Packs the loose optional arguments into CallOptions.
        return ClientBattle(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Зафиксировать битву между клиентами
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The response received from the server.</returns>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto ClientBattle(global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto request, grpc::CallOptions options)
      {
        // Blocking call; waits for the reply, so it stalls the caller's thread.
        return CallInvoker.BlockingUnaryCall(__Method_ClientBattle, null, options, request);
      }
      /// <summary>
      /// Зафиксировать битву между клиентами
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto> ClientBattleAsync(global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Non-blocking overload that packs the optional arguments.
        return ClientBattleAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// Зафиксировать битву между клиентами
      /// </summary>
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto> ClientBattleAsync(global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto request, grpc::CallOptions options)
      {
        // Starts the call and returns right away; await the response through the returned call
        // object.
        return CallInvoker.AsyncUnaryCall(__Method_ClientBattle, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override ClientBattleRegistryServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // Lets ClientBase build configured copies of this client.
        return new ClientBattleRegistryServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(ClientBattleRegistryServiceBase serviceImpl)
    {
      // Registers the single ClientBattle handler with a server.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_ClientBattle, serviceImpl.ClientBattle).Build();
    }

  }
}
#endregion
