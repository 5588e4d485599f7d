#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace FullMetalMonsters.Matchmaking.Protocol {
  public static partial class InternalMatchmakingService
  {
    /// <summary>
    /// Together with the method name, this forms the call path
    /// "/FullMetalMonsters.Matchmaking.Protocol.InternalMatchmakingService/FindPlayers". Client and
    /// server must agree on it exactly, or calls fail to route.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Matchmaking.Protocol.InternalMatchmakingService";

    /// <summary>
    /// Requests travel as protobuf bytes, and ParseFrom throws on a malformed payload.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto> __Marshaller_FindPlayerRequestDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto> __Marshaller_FindPlayerResponseDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto.Parser.ParseFrom);

    /// <summary>
    /// ServerStreaming means one request and zero or more responses. The client reads the response
    /// stream until it ends or the call fails.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto> __Method_FindPlayers = new grpc::Method<global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "FindPlayers",
        __Marshaller_FindPlayerRequestDto,
        __Marshaller_FindPlayerResponseDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // The index follows the order in which services are declared in the proto file. Reordering
      // or inserting services there shifts it, and this property would then return a different
      // service's descriptor.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.Services[2]; }
    }

    /// <summary>Base class for server-side implementations of InternalMatchmakingService</summary>
    public abstract partial class InternalMatchmakingServiceBase
    {
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task FindPlayers(global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto request, grpc::IServerStreamWriter<global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto> responseStream, grpc::ServerCallContext context)
      {
        // Servers that don't override this answer every call with an Unimplemented status and an
        // empty detail message.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for InternalMatchmakingService</summary>
    public partial class InternalMatchmakingServiceClient : grpc::ClientBase<InternalMatchmakingServiceClient>
    {
      /// <summary>Creates a new client for InternalMatchmakingService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public InternalMatchmakingServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for InternalMatchmakingService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public InternalMatchmakingServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected InternalMatchmakingServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected InternalMatchmakingServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }
      /// <param name="request">The request to send to the server.</param>
      /// <param name="headers">The initial metadata to send with the call. This parameter is optional.</param>
      /// <param name="deadline">An optional deadline for the call. The call will be cancelled if deadline is hit.</param>
      /// <param name="cancellationToken">An optional token for canceling the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto> FindPlayers(global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Null headers send no metadata, and a null deadline means the call has no time limit.
        return FindPlayers(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <param name="request">The request to send to the server.</param>
      /// <param name="options">The options for the call.</param>
      /// <returns>The call object.</returns>
      public virtual grpc::AsyncServerStreamingCall<global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto> FindPlayers(global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto request, grpc::CallOptions options)
      {
        // A null host lets the channel use its default target.
        return CallInvoker.AsyncServerStreamingCall(__Method_FindPlayers, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override InternalMatchmakingServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase uses this to build a copy of the client with a changed configuration.
        return new InternalMatchmakingServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(InternalMatchmakingServiceBase serviceImpl)
    {
      // The handler is bound to serviceImpl's virtual method, so a subclass override is what runs.
      // serviceImpl must not be null.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_FindPlayers, serviceImpl.FindPlayers).Build();
    }

  }
}
#endregion
