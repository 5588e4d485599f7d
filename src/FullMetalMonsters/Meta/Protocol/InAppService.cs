/*
 * Defines the gRPC contract for a service with two unary calls, Positions and Purchase, each
 * sending one protobuf request and receiving one protobuf response. Static marshallers turn
 * messages into byte arrays and parse them back, and two static Method descriptors pair those
 * marshallers with the service name and the call name. The client sends every call through its
 * CallInvoker with these descriptors. A server subclasses InAppServiceBase and passes it to
 * BindService, which maps the same descriptors to the overridden handlers. Because the descriptors
 * are static readonly, they are built once and shared by every client instance and by the server
 * binding.
 */
#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace FullMetalMonsters.Meta.Protocol {
  public static class InAppService
  {
    /// <summary>
    /// gRPC builds each call's path from this name plus the method name, so both sides must use the
    /// same string; changing it on one side only makes the calls go unmatched.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Meta.Protocol.InAppService";

    /// <summary>
    /// Each marshaller serializes with ToByteArray and deserializes with the message type's own
    /// parser, so any message that fails to parse surfaces as a failed call rather than a partial
    /// object.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto> __Marshaller_PositionsInfoRequestDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto> __Marshaller_PositionsInfoDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto> __Marshaller_PurchaseInfoDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto> __Marshaller_PurchaseResponseDto = grpc::Marshallers.Create(arg => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto.Parser.ParseFrom);

    /// <summary>
    /// Unary means exactly one request and one response per call, with no streaming; the request
    /// marshaller comes before the response marshaller, matching the order of the type arguments.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto, global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto> __Method_Positions = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto, global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Positions",
        __Marshaller_PositionsInfoRequestDto,
        __Marshaller_PositionsInfoDto);

    /// <summary>
    /// Built the same way as the Positions descriptor, differing only in the call name and the
    /// message types.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto, global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto> __Method_Purchase = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto, global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "Purchase",
        __Marshaller_PurchaseInfoDto,
        __Marshaller_PurchaseResponseDto);

    /// <summary>Descriptor for this service.</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 0 assumes this service is the first one declared in the file descriptor exposed by
      // InappReflection; adding a service ahead of it would return the wrong descriptor.
      get { return global::FullMetalMonsters.Meta.Protocol.InappReflection.Descriptor.Services[0]; }
    }
    /// <summary>Base class for server-side implementations of InAppService</summary>
    public abstract class InAppServiceBase
    {
      /// <summary>
      /// Unless overridden, the call fails with status Unimplemented and an empty detail string, so
      /// a server bound to a subclass that skips this method still answers clients with that
      /// status.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto> Positions(global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Same default as Positions; a subclass overrides this to return its PurchaseResponseDto.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto> Purchase(global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for InAppService</summary>
    public class InAppServiceClient : grpc::ClientBase<InAppServiceClient>
    {
      /// <summary>Creates a new client for InAppService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public InAppServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for InAppService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public InAppServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected InAppServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected InAppServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// Packs headers, deadline and token into CallOptions and delegates, so overriding only the
      /// CallOptions overload also changes this one; with all defaults, the call has no extra
      /// headers, no deadline and no cancellation.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto Positions(global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return Positions(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto Positions(global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto request, grpc::CallOptions options)
      {
        // Blocks the calling thread until the response or a failure arrives, and a failure is
        // raised as RpcException; the null argument leaves the host to the channel.
        return CallInvoker.BlockingUnaryCall(__Method_Positions, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto> PositionsAsync(global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Same packing of options as the blocking overload, but the result is an asynchronous
        // call.
        return PositionsAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.PositionsInfoDto> PositionsAsync(global::FullMetalMonsters.Meta.Protocol.PositionsInfoRequestDto request, grpc::CallOptions options)
      {
        // Returns at once; the AsyncUnaryCall can be awaited for the response and also exposes
        // response headers and status.
        return CallInvoker.AsyncUnaryCall(__Method_Positions, null, options, request);
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto Purchase(global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Delegates to the CallOptions overload in the same way as Positions.
        return Purchase(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto Purchase(global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto request, grpc::CallOptions options)
      {
        // Blocking call for Purchase, with the same host and failure behaviour as Positions.
        return CallInvoker.BlockingUnaryCall(__Method_Purchase, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto> PurchaseAsync(global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // Delegates to the asynchronous CallOptions overload.
        return PurchaseAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.PurchaseResponseDto> PurchaseAsync(global::FullMetalMonsters.Meta.Protocol.PurchaseInfoDto request, grpc::CallOptions options)
      {
        // Asynchronous Purchase call through the shared descriptor.
        return CallInvoker.AsyncUnaryCall(__Method_Purchase, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override InAppServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls this when it needs a copy of the client with a changed configuration,
        // so the copy keeps this client type.
        return new InAppServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(InAppServiceBase serviceImpl)
    {
      // Each descriptor is mapped to the matching virtual method of serviceImpl, so calls reach
      // the subclass's overrides, or the Unimplemented defaults where none exist.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_Positions, serviceImpl.Positions)
          .AddMethod(__Method_Purchase, serviceImpl.Purchase).Build();
    }

  }
}
#endregion
