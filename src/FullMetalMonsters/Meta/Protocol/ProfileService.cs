/*
 * Describes a gRPC contract of twelve unary calls and provides both ends of it. Each call pairs a
 * request and a response protobuf message, and static marshallers turn those messages into bytes
 * and back. Static Method descriptors combine the service name, the call name and a marshaller
 * pair. The server side and the client side both reference those same descriptors, so they agree
 * on routes and wire format. A server subclasses ProfileServiceBase, overrides the handlers it
 * supports and registers the result of BindService, while a caller wraps a channel or CallInvoker
 * in ProfileServiceClient and uses its blocking or async methods.
 */
#pragma warning disable 0414, 1591
#region Designer generated code

using grpc = global::Grpc.Core;

namespace FullMetalMonsters.Meta.Protocol {
  /// <summary>Service to manage profiles</summary>
  public static class ProfileService
  {
    /// <summary>
    /// This string is the prefix of every call path. gRPC builds a call's full name as "/" + this
    /// string + "/" + the call name, so changing it breaks calls between peers that use different
    /// copies of this contract. The Descriptor property finds its service by index, not by this
    /// string, so nothing in the code ties the two together.
    /// </summary>
    static readonly string __ServiceName = "FullMetalMonsters.Meta.Protocol.ProfileService";

    /// <summary>
    /// Each marshaller serializes with ToByteArray and deserializes with the static
    /// Parser.ParseFrom of the same message type. The two halves must name one type, or the bytes
    /// would be read as a different message. A malformed payload makes ParseFrom throw, so the call
    /// fails instead of delivering a partly read message.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.GetProfileRequest> __Marshaller_GetProfileRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.GetProfileRequest.Parser.ParseFrom);
    /// <summary>
    /// Response marshallers work in the opposite direction from request ones: the server serializes
    /// with them and the client parses. Both sides therefore need matching GetProfileResponse
    /// definitions so that fields line up by their protobuf field numbers.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.GetProfileResponse> __Marshaller_GetProfileResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.GetProfileResponse.Parser.ParseFrom);
    /// <summary>
    /// Like every marshaller here, BuyItem's pair is static readonly. It is built once when the
    /// class is first used and is then shared by all clients, servers, calls and threads. The
    /// lambdas it wraps hold no per-call state.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.BuyItemRequest> __Marshaller_BuyItemRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.BuyItemRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.BuyItemResponse> __Marshaller_BuyItemResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.BuyItemResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest> __Marshaller_ChangeDinoRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse> __Marshaller_ChangeDinoResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest> __Marshaller_ChangeNicknameRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse> __Marshaller_ChangeNicknameResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse.Parser.ParseFrom);
    /// <summary>
    /// The request class is spelled CheckNickNameRequest while its response is
    /// CheckNicknameResponse. The marshaller must use those exact class names, and the call itself
    /// is registered under the route name CheckNickname.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest> __Marshaller_CheckNickNameRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse> __Marshaller_CheckNicknameResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest> __Marshaller_EquipWeaponRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse> __Marshaller_EquipWeaponResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest> __Marshaller_UnequipWeaponRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse> __Marshaller_UnequipWeaponResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest> __Marshaller_UpgradeItemRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse> __Marshaller_UpgradeItemResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest> __Marshaller_SkipUpgradeRequest = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse> __Marshaller_SkipUpgradeResponse = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse.Parser.ParseFrom);
    /// <summary>
    /// BattleRequestDto belongs to this namespace, but the answer type CalculatedBattleResultDto
    /// comes from FullMetalMonsters.Matchmaking.Protocol. That message's definition therefore
    /// shapes this service's wire format as well.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.BattleRequestDto> __Marshaller_BattleRequestDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.BattleRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> __Marshaller_CalculatedBattleResultDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto.Parser.ParseFrom);
    /// <summary>
    /// The attribute calls use Dto-suffixed message types. GetAttributes takes AttributesRequestDto
    /// and SetAttributes takes SetAttributesRequestDto, and each has its own response type and
    /// marshaller pair.
    /// </summary>
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto> __Marshaller_AttributesRequestDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto> __Marshaller_AttributesResponseDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto> __Marshaller_SetAttributesRequestDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto.Parser.ParseFrom);
    static readonly grpc::Marshaller<global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto> __Marshaller_SetAttributesResponseDto = grpc::Marshallers.Create((arg) => global::Google.Protobuf.MessageExtensions.ToByteArray(arg), global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto.Parser.ParseFrom);

    /// <summary>
    /// Unary means exactly one request and one response per call. The string "GetProfile" combined
    /// with __ServiceName gives the path
    /// "/FullMetalMonsters.Meta.Protocol.ProfileService/GetProfile". The same object is passed to
    /// the client's invoker and to BindService, which keeps both ends on one path and one pair of
    /// marshallers.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.GetProfileRequest, global::FullMetalMonsters.Meta.Protocol.GetProfileResponse> __Method_GetProfile = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.GetProfileRequest, global::FullMetalMonsters.Meta.Protocol.GetProfileResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetProfile",
        __Marshaller_GetProfileRequest,
        __Marshaller_GetProfileResponse);

    /// <summary>
    /// This path resolves to "/FullMetalMonsters.Meta.Protocol.ProfileService/BuyItem". Renaming
    /// the C# field affects only this class, but editing the route string changes the path and must
    /// be done on client and server together.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.BuyItemRequest, global::FullMetalMonsters.Meta.Protocol.BuyItemResponse> __Method_BuyItem = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.BuyItemRequest, global::FullMetalMonsters.Meta.Protocol.BuyItemResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "BuyItem",
        __Marshaller_BuyItemRequest,
        __Marshaller_BuyItemResponse);

    /// <summary>
    /// The constructor requires marshallers of exactly Marshaller&lt;ChangeDinoRequest&gt; and
    /// Marshaller&lt;ChangeDinoResponse&gt;. Wiring in another call's marshaller by mistake
    /// therefore fails to compile instead of corrupting messages at run time.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest, global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse> __Method_ChangeDino = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest, global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ChangeDino",
        __Marshaller_ChangeDinoRequest,
        __Marshaller_ChangeDinoResponse);

    /// <summary>
    /// This path differs from CheckNickname's only after the last slash (".../ChangeNickname"
    /// versus ".../CheckNickname"). The two calls are routed separately despite their similar
    /// message names.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest, global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse> __Method_ChangeNickname = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest, global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "ChangeNickname",
        __Marshaller_ChangeNicknameRequest,
        __Marshaller_ChangeNicknameResponse);

    /// <summary>
    /// The route uses "CheckNickname" with a lowercase n, although the request class spells
    /// NickName. Routing comes from this string, not from any class name.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest, global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse> __Method_CheckNickname = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest, global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "CheckNickname",
        __Marshaller_CheckNickNameRequest,
        __Marshaller_CheckNicknameResponse);

    /// <summary>
    /// EquipWeapon and UnequipWeapon are separate unary calls with separate paths. Nothing in this
    /// code orders them, so any sequencing between them rests with the caller and the server
    /// handlers.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest, global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse> __Method_EquipWeapon = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest, global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "EquipWeapon",
        __Marshaller_EquipWeaponRequest,
        __Marshaller_EquipWeaponResponse);

    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest, global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse> __Method_UnequipWeapon = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest, global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UnequipWeapon",
        __Marshaller_UnequipWeaponRequest,
        __Marshaller_UnequipWeaponResponse);

    /// <summary>
    /// A Method object carries no handler and only describes the call. The server attaches the
    /// handler in BindService, and the client sends through its CallInvoker.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest, global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse> __Method_UpgradeItem = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest, global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "UpgradeItem",
        __Marshaller_UpgradeItemRequest,
        __Marshaller_UpgradeItemResponse);

    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest, global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse> __Method_SkipUpgrade = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest, global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SkipUpgrade",
        __Marshaller_SkipUpgradeRequest,
        __Marshaller_SkipUpgradeResponse);

    /// <summary>
    /// The route name "BattleResult" matches neither of its message types. It takes
    /// BattleRequestDto and returns CalculatedBattleResultDto, and it is the only call here whose
    /// response type sits outside this namespace.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.BattleRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> __Method_BattleResult = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.BattleRequestDto, global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "BattleResult",
        __Marshaller_BattleRequestDto,
        __Marshaller_CalculatedBattleResultDto);

    /// <summary>
    /// Field names mirror the route strings. For example, __Method_GetAttributes routes to
    /// "/FullMetalMonsters.Meta.Protocol.ProfileService/GetAttributes", which lets a path seen on
    /// the wire be traced back to its field.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto, global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto> __Method_GetAttributes = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto, global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetAttributes",
        __Marshaller_AttributesRequestDto,
        __Marshaller_AttributesResponseDto);

    /// <summary>
    /// SetAttributes is the twelfth and last descriptor. Adding a call takes a marshaller pair, a
    /// descriptor like this one, a virtual base handler, the four client methods and an AddMethod
    /// entry in BindService. If any of these is left out, the new call cannot be reached on one
    /// side.
    /// </summary>
    static readonly grpc::Method<global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto, global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto> __Method_SetAttributes = new grpc::Method<global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto, global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto>(
        grpc::MethodType.Unary,
        __ServiceName,
        "SetAttributes",
        __Marshaller_SetAttributesRequestDto,
        __Marshaller_SetAttributesResponseDto);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // This property reads index 1 of the Services list of ProfileReflection's file descriptor, a
      // list that follows the order in which services are declared. It is therefore the second
      // service declared there. If services are reordered there, this index must change too, or
      // Descriptor describes a different service.
      get { return global::FullMetalMonsters.Meta.Protocol.ProfileReflection.Descriptor.Services[1]; }
    }

    /// <summary>Base class for server-side implementations of ProfileService</summary>
    public abstract class ProfileServiceBase
    {
      /// <summary>
      /// To handle a call, override this method in a subclass and return a Task carrying the
      /// response. A handler that is not overridden keeps this default, so the caller receives that
      /// status instead of a response.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.GetProfileResponse> GetProfile(global::FullMetalMonsters.Meta.Protocol.GetProfileRequest request, grpc::ServerCallContext context)
      {
        // The default throws an RpcException with StatusCode.Unimplemented and an empty detail
        // string. gRPC reports an RpcException's status to the client, so the client sees
        // Unimplemented instead of an internal error.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// The context argument carries per-call data such as request headers, the deadline and a
      /// cancellation token. A long-running override can watch context.CancellationToken and stop
      /// once the client gives up or the deadline passes.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.BuyItemResponse> BuyItem(global::FullMetalMonsters.Meta.Protocol.BuyItemRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// BindService binds this virtual method by method group, so the server runs the most derived
      /// override. Overrides may be declared async, since only the returned Task matters.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse> ChangeDino(global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// A single bound service object receives every request, and separate calls can run at the
      /// same time. Any state an override keeps on the service object is therefore shared between
      /// concurrent calls.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse> ChangeNickname(global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override must use exactly CheckNickNameRequest and ServerCallContext as its parameter
      /// types. A method with other parameter types would be a separate overload, and this base
      /// default would still answer the call.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse> CheckNickname(global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// Besides returning a response, an override can set context.Status or add entries to
      /// context.ResponseTrailers to send extra detail back with the call's result.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse> EquipWeapon(global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override that has to reject a request can throw its own RpcException with a chosen
      /// status code and detail, the same way this default does with Unimplemented.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse> UnequipWeapon(global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse> UpgradeItem(global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// A subclass may leave some handlers alone. BindService still registers all twelve, and the
      /// ones not overridden answer Unimplemented.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse> SkipUpgrade(global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// An override of BattleResult must produce a CalculatedBattleResultDto from the
      /// Matchmaking.Protocol namespace; a type from this namespace does not fit the signature.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> BattleResult(global::FullMetalMonsters.Meta.Protocol.BattleRequestDto request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto> GetAttributes(global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

      /// <summary>
      /// All twelve handlers are virtual rather than abstract, so a subclass compiles whatever
      /// subset of them it overrides.
      /// </summary>
      public virtual global::System.Threading.Tasks.Task<global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto> SetAttributes(global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto request, grpc::ServerCallContext context)
      {
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>Client for ProfileService</summary>
    public class ProfileServiceClient : grpc::ClientBase<ProfileServiceClient>
    {
      /// <summary>Creates a new client for ProfileService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      public ProfileServiceClient(grpc::Channel channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for ProfileService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      public ProfileServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      protected ProfileServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      protected ProfileServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }

      /// <summary>
      /// For each call the client offers four methods: a blocking and an async form, each with this
      /// convenience overload and a CallOptions overload. This overload packs headers, deadline and
      /// token into CallOptions. With every default the call sends no custom metadata, has no
      /// deadline and uses a token that never cancels.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.GetProfileResponse GetProfile(global::FullMetalMonsters.Meta.Protocol.GetProfileRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        // This overload delegates to the virtual CallOptions overload, so a subclass or test
        // double that overrides only that overload also intercepts calls made through this one.
        return GetProfile(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.GetProfileResponse GetProfile(global::FullMetalMonsters.Meta.Protocol.GetProfileRequest request, grpc::CallOptions options)
      {
        // BlockingUnaryCall holds the calling thread until the response arrives and then returns
        // it. A non-OK status is thrown as RpcException; for example, a deadline that passes first
        // yields StatusCode.DeadlineExceeded. The null argument is the host, which leaves the
        // target to the channel.
        return CallInvoker.BlockingUnaryCall(__Method_GetProfile, null, options, request);
      }
      /// <summary>
      /// The async form returns at once with an AsyncUnaryCall. The caller can await it for the
      /// response, or read its response headers, status and trailers separately.
      /// </summary>
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.GetProfileResponse> GetProfileAsync(global::FullMetalMonsters.Meta.Protocol.GetProfileRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetProfileAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.GetProfileResponse> GetProfileAsync(global::FullMetalMonsters.Meta.Protocol.GetProfileRequest request, grpc::CallOptions options)
      {
        // Disposing the returned AsyncUnaryCall before it completes cancels the call. Awaiting a
        // call that ended with a non-OK status throws RpcException carrying that status.
        return CallInvoker.AsyncUnaryCall(__Method_GetProfile, null, options, request);
      }
      /// <summary>
      /// BuyItem follows the same four-method shape. For example, passing deadline
      /// DateTime.UtcNow.AddSeconds(5) gives the exchange five seconds before the client ends it
      /// with DeadlineExceeded.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.BuyItemResponse BuyItem(global::FullMetalMonsters.Meta.Protocol.BuyItemRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BuyItem(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.BuyItemResponse BuyItem(global::FullMetalMonsters.Meta.Protocol.BuyItemRequest request, grpc::CallOptions options)
      {
        // A blocking call ties up the calling thread for the whole round trip. On a thread that
        // must stay responsive, BuyItemAsync avoids that stall.
        return CallInvoker.BlockingUnaryCall(__Method_BuyItem, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.BuyItemResponse> BuyItemAsync(global::FullMetalMonsters.Meta.Protocol.BuyItemRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BuyItemAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.BuyItemResponse> BuyItemAsync(global::FullMetalMonsters.Meta.Protocol.BuyItemRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_BuyItem, null, options, request);
      }
      /// <summary>
      /// The headers argument becomes request metadata, which the server reads from
      /// context.RequestHeaders. A Metadata holding one key and value sends that pair along with
      /// the ChangeDino request.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse ChangeDino(global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ChangeDino(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse ChangeDino(global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_ChangeDino, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse> ChangeDinoAsync(global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ChangeDinoAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse> ChangeDinoAsync(global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest request, grpc::CallOptions options)
      {
        // Every ChangeDino method passes the same static __Method_ChangeDino, so the client needs
        // no per-instance state beyond the CallInvoker held by ClientBase.
        return CallInvoker.AsyncUnaryCall(__Method_ChangeDino, null, options, request);
      }
      /// <summary>
      /// The cancellationToken stops a pending call when it is cancelled. The blocking form then
      /// throws RpcException with StatusCode.Cancelled instead of returning a
      /// ChangeNicknameResponse.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse ChangeNickname(global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ChangeNickname(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse ChangeNickname(global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_ChangeNickname, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse> ChangeNicknameAsync(global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return ChangeNicknameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse> ChangeNicknameAsync(global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_ChangeNickname, null, options, request);
      }
      /// <summary>
      /// The parameter type is CheckNickNameRequest, so callers build that class even though the
      /// method is named CheckNickname.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse CheckNickname(global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CheckNickname(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse CheckNickname(global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_CheckNickname, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse> CheckNicknameAsync(global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return CheckNicknameAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse> CheckNicknameAsync(global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_CheckNickname, null, options, request);
      }
      /// <summary>
      /// Every client method is virtual. A test double created through the protected parameterless
      /// constructor can override them to return prepared responses without any channel.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse EquipWeapon(global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return EquipWeapon(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse EquipWeapon(global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_EquipWeapon, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse> EquipWeaponAsync(global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return EquipWeaponAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse> EquipWeaponAsync(global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_EquipWeapon, null, options, request);
      }
      /// <summary>
      /// None of the client methods write to fields, so one client instance can issue UnequipWeapon
      /// and other calls from several threads at once.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse UnequipWeapon(global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnequipWeapon(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse UnequipWeapon(global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_UnequipWeapon, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse> UnequipWeaponAsync(global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UnequipWeaponAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse> UnequipWeaponAsync(global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UnequipWeapon, null, options, request);
      }
      /// <summary>
      /// Use the CallOptions overload when the call needs more than headers, deadline and token,
      /// for example write options or call credentials, which CallOptions also carries.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse UpgradeItem(global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpgradeItem(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse UpgradeItem(global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_UpgradeItem, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse> UpgradeItemAsync(global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return UpgradeItemAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse> UpgradeItemAsync(global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_UpgradeItem, null, options, request);
      }
      /// <summary>
      /// The defaults let a caller write client.SkipUpgrade(request), but such a call has no
      /// deadline. Without a deadline or token, a server that never answers keeps the blocking
      /// caller waiting.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse SkipUpgrade(global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SkipUpgrade(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse SkipUpgrade(global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SkipUpgrade, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse> SkipUpgradeAsync(global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SkipUpgradeAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse> SkipUpgradeAsync(global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_SkipUpgrade, null, options, request);
      }
      /// <summary>
      /// The blocking form returns the CalculatedBattleResultDto itself. BattleResultAsync wraps
      /// the same type in AsyncUnaryCall&lt;CalculatedBattleResultDto&gt;.
      /// </summary>
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto BattleResult(global::FullMetalMonsters.Meta.Protocol.BattleRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BattleResult(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto BattleResult(global::FullMetalMonsters.Meta.Protocol.BattleRequestDto request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_BattleResult, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> BattleResultAsync(global::FullMetalMonsters.Meta.Protocol.BattleRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return BattleResultAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto> BattleResultAsync(global::FullMetalMonsters.Meta.Protocol.BattleRequestDto request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_BattleResult, null, options, request);
      }
      /// <summary>
      /// GetAttributes uses the same pattern: build CallOptions here, then hand
      /// __Method_GetAttributes, the options and the request to the invoker.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto GetAttributes(global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAttributes(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto GetAttributes(global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_GetAttributes, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto> GetAttributesAsync(global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return GetAttributesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto> GetAttributesAsync(global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto request, grpc::CallOptions options)
      {
        return CallInvoker.AsyncUnaryCall(__Method_GetAttributes, null, options, request);
      }
      public virtual global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto SetAttributes(global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetAttributes(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      /// <summary>
      /// SetAttributes ends the list of client calls; its CallOptions overload is the single point
      /// where the call reaches the invoker in blocking form.
      /// </summary>
      public virtual global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto SetAttributes(global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto request, grpc::CallOptions options)
      {
        return CallInvoker.BlockingUnaryCall(__Method_SetAttributes, null, options, request);
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto> SetAttributesAsync(global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto request, grpc::Metadata headers = null, global::System.DateTime? deadline = null, global::System.Threading.CancellationToken cancellationToken = default(global::System.Threading.CancellationToken))
      {
        return SetAttributesAsync(request, new grpc::CallOptions(headers, deadline, cancellationToken));
      }
      public virtual grpc::AsyncUnaryCall<global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto> SetAttributesAsync(global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto request, grpc::CallOptions options)
      {
        // Like every async form here, this hands the request to the CallInvoker and returns
        // without waiting for the server.
        return CallInvoker.AsyncUnaryCall(__Method_SetAttributes, null, options, request);
      }
      /// <summary>Creates a new instance of client from given <c>ClientBaseConfiguration</c>.</summary>
      protected override ProfileServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        // ClientBase calls NewInstance when it derives a copy with changed configuration, such as
        // through WithHost. Returning this type keeps the copy a ProfileServiceClient with all
        // twelve calls.
        return new ProfileServiceClient(configuration);
      }
    }

    /// <summary>Creates service definition that can be registered with a server</summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(ProfileServiceBase serviceImpl)
    {
      // Each AddMethod pairs a descriptor with a delegate to the instance's virtual handler, so
      // overrides are the code that runs. The one serviceImpl passed in serves every call of every
      // route. The returned definition is added to a server's services before it starts, and
      // because it uses the client's descriptors, the routes and marshallers on both ends match.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_GetProfile, serviceImpl.GetProfile)
          .AddMethod(__Method_BuyItem, serviceImpl.BuyItem)
          .AddMethod(__Method_ChangeDino, serviceImpl.ChangeDino)
          .AddMethod(__Method_ChangeNickname, serviceImpl.ChangeNickname)
          .AddMethod(__Method_CheckNickname, serviceImpl.CheckNickname)
          .AddMethod(__Method_EquipWeapon, serviceImpl.EquipWeapon)
          .AddMethod(__Method_UnequipWeapon, serviceImpl.UnequipWeapon)
          .AddMethod(__Method_UpgradeItem, serviceImpl.UpgradeItem)
          .AddMethod(__Method_SkipUpgrade, serviceImpl.SkipUpgrade)
          .AddMethod(__Method_BattleResult, serviceImpl.BattleResult)
          .AddMethod(__Method_GetAttributes, serviceImpl.GetAttributes)
          .AddMethod(__Method_SetAttributes, serviceImpl.SetAttributes).Build();
    }
  }
}
#endregion
