/*
 * Connects the protobuf matchmaking messages to gRPC for four services: client matchmaking, a
 * cheats variant, a room broker and battle result calculation. Each static class builds one method
 * descriptor from a service name, a method name and two marshallers. It shares that descriptor
 * between a typed client, which hands it to a CallInvoker, and BindService, which maps it to a
 * handler on an abstract server base class. Client and server agree only through the descriptor's
 * full name and the message encodings, so both ends must be built from the same definitions.
 * FindMatch streams many responses for one request, while the other three calls send one request
 * and get one response.
 */
#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;
namespace FullMetalMonsters.Matchmaking.Protocol {
  public static partial class ClientMatchmakingService
  {
    /// <summary>
    /// The library joins this name with the method name into the path a call travels under, for
    /// example "/FullMetalMonsters.Matchmaking.Protocol.ClientMatchmakingService/FindMatch".
    /// Changing the string breaks calls between peers that still use the old one.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Matchmaking.Protocol.ClientMatchmakingService";

    /// <summary>
    /// Serializes an outgoing request to its protobuf bytes and parses incoming bytes with the
    /// message's own parser. Bytes that are not a valid message make the parse throw.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto> __Marshaller_FindMatchRequestDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto.Parser.ParseFrom);
    /// <summary>
    /// Uses the same scheme for responses. On this streaming call it runs once for every message
    /// the server writes.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto> __Marshaller_FindMatchResponseDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Parser.ParseFrom);

    /// <summary>
    /// Server streaming: the client sends a single FindMatchRequestDto and reads
    /// FindMatchResponseDto messages until the server completes the call. The descriptor is created
    /// once per process and reused by both the client and BindService.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto> __Method_FindMatch = new grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "FindMatch",
        __Marshaller_FindMatchRequestDto,
        __Marshaller_FindMatchResponseDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 0 is this service's position in the file descriptor's service list, which follows
      // declaration order in the protobuf definition. Reordering the definition shifts the index.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of ClientMatchmakingService</summary>
    public abstract partial class ClientMatchmakingServiceBase
    {
      /// <summary>
      /// This is the handler used when a derived service does not override FindMatch. An override
      /// sends each match message by awaiting responseStream.WriteAsync, and the call ends when the
      /// returned task completes.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task FindMatch(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto request, grpc::IServerStreamWriter<global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto> responseStream, grpc::ServerCallContext context)
      {
        // Answers the caller with status Unimplemented and an empty detail string, rather than an
        // unknown server error.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for ClientMatchmakingService</summary>
    public partial class ClientMatchmakingServiceClient : grpc::ClientBase<ClientMatchmakingServiceClient>
    {
      /// <summary>Creates a new client for ClientMatchmakingService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public ClientMatchmakingServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for ClientMatchmakingService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public ClientMatchmakingServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected ClientMatchmakingServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected ClientMatchmakingServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Packs the optional headers, absolute deadline and cancellation token into CallOptions.
      /// Null or default values mean no extra headers, no deadline and no cancellation.
      /// </summary>
      public virtual grpc::AsyncServerStreamingCall<global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto> FindMatch(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Delegating to the CallOptions overload keeps a single invocation path, so a subclass
        // only needs to override that overload.
        return FindMatch(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncServerStreamingCall<global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto> FindMatch(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto request, grpc::CallOptions options)
      {
        // A null host makes the call go to the channel's own target. The returned call exposes
        // ResponseStream for reading messages, and disposing it ends the call early when the
        // reader stops before the stream is done.
        return CallInvoker.AsyncServerStreamingCall(__Method_FindMatch, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override ClientMatchmakingServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls this when it needs a copy of the client with a changed configuration,
        // so each client class must return its own type here.
        return new ClientMatchmakingServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(ClientMatchmakingServiceBase serviceImpl)
    {
      // Maps the descriptor to the implementation's FindMatch. Because the method is virtual, an
      // override in the derived service runs; without one, callers get Unimplemented.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_FindMatch, serviceImpl.FindMatch).Build();
    }

  }
  public static partial class ClientMatchmakingCheatsService
  {
    /// <summary>
    /// This separate service name routes HardMatch apart from FindMatch, so a server can register
    /// one of the two services without the other.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Matchmaking.Protocol.ClientMatchmakingCheatsService";

    /// <summary>
    /// Serializes and parses the cheat request the same way as the other services, through the
    /// message's protobuf bytes and generated parser.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto> __Marshaller_HardMatchRequestDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto> __Marshaller_HardMatchResponseDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto.Parser.ParseFrom);

    /// <summary>
    /// Unary: exactly one HardMatchRequestDto goes in and one HardMatchResponseDto comes back.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto> __Method_HardMatch = new grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "HardMatch",
        __Marshaller_HardMatchRequestDto,
        __Marshaller_HardMatchResponseDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 1 is the second service in declaration order of the file descriptor.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.Services[1]; }
    }

    /// <summary>Base class for server-side implementations of ClientMatchmakingCheatsService</summary>
    public abstract partial class ClientMatchmakingCheatsServiceBase
    {
      /// <summary>
      /// The returned task's result becomes the single response. If an RpcException is thrown
      /// inside an override, the caller receives that exception's status instead.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto> HardMatch(global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto request, grpc::ServerCallContext context)
      {
        // Callers of a server that does not override HardMatch get status Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for ClientMatchmakingCheatsService</summary>
    public partial class ClientMatchmakingCheatsServiceClient : grpc::ClientBase<ClientMatchmakingCheatsServiceClient>
    {
      /// <summary>Creates a new client for ClientMatchmakingCheatsService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public ClientMatchmakingCheatsServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for ClientMatchmakingCheatsService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public ClientMatchmakingCheatsServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected ClientMatchmakingCheatsServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected ClientMatchmakingCheatsServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// This synchronous overload blocks the calling thread until the response arrives or the call
      /// fails.
      /// </summary>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto HardMatch(global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Wraps the loose arguments into CallOptions so that both the sync and async paths end in
        // a single overload each.
        return HardMatch(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto HardMatch(global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto request, grpc::CallOptions options)
      {
        // Returns the parsed response when the status is OK. Otherwise it throws RpcException
        // carrying the status, for example DeadlineExceeded when the deadline passes first.
        return CallInvoker.BlockingUnaryCall(__Method_HardMatch, null, options, request);
      }
      /// <summary>
      /// This is the non-blocking counterpart and takes the same optional arguments as the
      /// synchronous overload.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto> HardMatchAsync(global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return HardMatchAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto> HardMatchAsync(global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto request, grpc::CallOptions options)
      {
        // Awaiting the returned call yields the response. ResponseHeadersAsync gives the server's
        // headers, and a non-OK status surfaces as RpcException at the await.
        return CallInvoker.AsyncUnaryCall(__Method_HardMatch, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override ClientMatchmakingCheatsServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // Builds the copy that ClientBase asks for when the configuration changes, keeping the
        // concrete client type.
        return new ClientMatchmakingCheatsServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(ClientMatchmakingCheatsServiceBase serviceImpl)
    {
      // Registers only HardMatch. A server that never binds this service answers such calls as
      // unknown.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_HardMatch, serviceImpl.HardMatch).Build();
    }

  }
  public static partial class RoomBrokerService
  {
    /// <summary>
    /// The room broker has its own routing name, independent of the two client-facing services
    /// above.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Matchmaking.Protocol.RoomBrokerService";

    /// <summary>
    /// Converts the room creation request and response between messages and protobuf bytes for this
    /// call.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto> __Marshaller_CreateRoomRequestDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto> __Marshaller_CreateRoomResponseDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto.Parser.ParseFrom);

    /// <summary>
    /// Unary: one CreateRoomRequestDto produces one CreateRoomResponseDto.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto> __Method_CreateRoom = new grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "CreateRoom",
        __Marshaller_CreateRoomRequestDto,
        __Marshaller_CreateRoomResponseDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 3, not 2: the lookup follows declaration order in the file descriptor, not the order
      // of the classes here.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.Services[3]; }
    }

    /// <summary>Base class for server-side implementations of RoomBrokerService</summary>
    public abstract partial class RoomBrokerServiceBase
    {
      /// <summary>
      /// Overrides return the created room's response, or throw RpcException to report a failure
      /// status to the caller.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto> CreateRoom(global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto request, grpc::ServerCallContext context)
      {
        // Without an override, every CreateRoom call fails with status Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for RoomBrokerService</summary>
    public partial class RoomBrokerServiceClient : grpc::ClientBase<RoomBrokerServiceClient>
    {
      /// <summary>Creates a new client for RoomBrokerService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public RoomBrokerServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for RoomBrokerService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public RoomBrokerServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected RoomBrokerServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected RoomBrokerServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Blocks until the room response arrives. A failure or an expired deadline is raised as
      /// RpcException.
      /// </summary>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto CreateRoom(global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CreateRoom(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto CreateRoom(global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto request, grpc::CallOptions options)
      {
        // Goes through the shared descriptor, so the path and the encoding match what BindService
        // registers on the server.
        return CallInvoker.BlockingUnaryCall(__Method_CreateRoom, null, options, request);
      }
      /// <summary>
      /// This async overload lets callers await room creation without holding a thread.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto> CreateRoomAsync(global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CreateRoomAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto> CreateRoomAsync(global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto request, grpc::CallOptions options)
      {
        // The returned AsyncUnaryCall is awaitable, and disposing it before completion cancels the
        // call.
        return CallInvoker.AsyncUnaryCall(__Method_CreateRoom, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override RoomBrokerServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // Returns a RoomBrokerServiceClient so that configured copies keep this client's methods.
        return new RoomBrokerServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(RoomBrokerServiceBase serviceImpl)
    {
      // Maps the CreateRoom descriptor to the implementation's virtual CreateRoom handler.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_CreateRoom, serviceImpl.CreateRoom).Build();
    }

  }
  public static partial class BattleCalculationService
  {
    /// <summary>
    /// Battle result calculation is addressed under this name.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Matchmaking.Protocol.BattleCalculationService";

    /// <summary>
    /// Parses and serializes the incoming battle result sent as the request.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto> __Marshaller_BattleResultDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto.Parser.ParseFrom);
    /// <summary>
    /// Handles the calculated result returned as the response.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> __Marshaller_CalculatedBattleResultDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto.Parser.ParseFrom);

    /// <summary>
    /// Unary: one BattleResultDto in, one CalculatedBattleResultDto out. Note that the request and
    /// response types differ, unlike a plain echo.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto, global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> __Method_BattleFinished = new grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto, global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "BattleFinished",
        __Marshaller_BattleResultDto,
        __Marshaller_CalculatedBattleResultDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 4 is the fifth service in the descriptor's declaration order.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.Services[4]; }
    }

    /// <summary>Base class for server-side implementations of BattleCalculationService</summary>
    public abstract partial class BattleCalculationServiceBase
    {
      /// <summary>
      /// Overrides turn the reported battle result into the calculated one and return it as the
      /// task result.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> BattleFinished(global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto request, grpc::ServerCallContext context)
      {
        // Without an override, reporting a finished battle fails with status Unimplemented.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for BattleCalculationService</summary>
    public partial class BattleCalculationServiceClient : grpc::ClientBase<BattleCalculationServiceClient>
    {
      /// <summary>Creates a new client for BattleCalculationService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public BattleCalculationServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for BattleCalculationService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public BattleCalculationServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected BattleCalculationServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected BattleCalculationServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// This blocking overload holds the caller's thread until the calculated result arrives or
      /// the call fails.
      /// </summary>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto BattleFinished(global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BattleFinished(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto BattleFinished(global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto request, grpc::CallOptions options)
      {
        // Returns the parsed CalculatedBattleResultDto, or throws RpcException with the call's
        // status.
        return CallInvoker.BlockingUnaryCall(__Method_BattleFinished, null, options, request);
      }
      /// <summary>
      /// This non-blocking overload takes the same optional headers, deadline and cancellation
      /// arguments.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> BattleFinishedAsync(global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BattleFinishedAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> BattleFinishedAsync(global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto request, grpc::CallOptions options)
      {
        // Awaiting the call gives the calculated result, and a cancelled token ends the call with
        // status Cancelled.
        return CallInvoker.AsyncUnaryCall(__Method_BattleFinished, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override BattleCalculationServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // Keeps the concrete BattleCalculationServiceClient type when ClientBase rebuilds the
        // client.
        return new BattleCalculationServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(BattleCalculationServiceBase serviceImpl)
    {
      // Registers BattleFinished so the server dispatches calls on this path to the
      // implementation.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_BattleFinished, serviceImpl.BattleFinished).Build();
    }

  }
}
#endregion Designer generated code
