#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace FullMetalMonsters.Meta.Protocol {

/// <summary>
/// Being static, the class has no instances. Its only state is the descriptor, built when the
/// runtime first initializes the type, so no call order is needed before reading Descriptor.
/// </summary>
public static class ProfileReflection {

  #region Descriptor
  /// <summary>
  /// Returns the descriptor built by the static constructor. C# runs the type initializer before
  /// this getter's first use, so callers never see the field before it is set. If the constructor
  /// threw, for example on bad base64, every access throws TypeInitializationException instead of
  /// returning null.
  /// </summary>
  public static pbr::FileDescriptor Descriptor {
    // Plain read with no lazy check, because initialization is already guaranteed by the static
    // constructor.
    get { return descriptor; }
  }
  /// <summary>
  /// Assigned in exactly one place, the static constructor, and never changed afterwards. That
  /// makes it effectively read-only after type initialization and shared by all readers.
  /// </summary>
  private static pbr::FileDescriptor descriptor;

  /// <summary>
  /// The order inside is fixed. The bytes must be decoded first because FromGeneratedCode parses
  /// them. The two dependency descriptors are read while building the argument list, which triggers
  /// CommonsReflection's and MatchmakingReflection's own static constructors before this descriptor
  /// is resolved against them.
  /// </summary>
  static ProfileReflection() {
    // string.Concat joins the chunks into one base64 text before decoding, so the chunk boundaries
    // carry no meaning but their order does. Moving, dropping or editing a chunk changes the
    // decoded bytes. FromBase64String throws FormatException on text that is not valid base64, and
    // FromGeneratedCode fails on bytes that do not parse as a descriptor. Either way this surfaces
    // as a type initialization failure.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "Cg1wcm9maWxlLnByb3RvEh9GdWxsTWV0YWxNb25zdGVycy5NZXRhLlByb3Rv",
          "Y29sGg1jb21tb25zLnByb3RvGhFtYXRjaG1ha2luZy5wcm90byIkChRBdHRy",
          "aWJ1dGVzUmVxdWVzdER0bxIMCgRrZXlzGAEgAygJIlkKFUF0dHJpYnV0ZXNS",
          "ZXNwb25zZUR0bxJACgphdHRyaWJ1dGVzGAEgAygLMiwuRnVsbE1ldGFsTW9u",
          "c3RlcnMuTWV0YS5Qcm90b2NvbC5LZXlWYWx1ZUR0byJbChdTZXRBdHRyaWJ1",
          "dGVzUmVxdWVzdER0bxJACgphdHRyaWJ1dGVzGAEgAygLMiwuRnVsbE1ldGFs",
          "TW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5LZXlWYWx1ZUR0byIaChhTZXRBdHRy",
          "aWJ1dGVzUmVzcG9uc2VEdG8iaQoOUmVzdWx0UmVzcG9uc2USPQoJZXJyb3JD",
          "b2RlGAEgASgOMiouRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5F",
          "cnJvckNvZGUSGAoQZXJyb3JEZXNjcmlwdGlvbhgCIAEoCSIjCg9CdXlJdGVt",
          "UmVzcG9uc2USEAoISXRlbUpzb24YASABKAkiWQoVQ3JlYXRlUHJvZmlsZVJl",
          "c3BvbnNlEhEKCXNlY3JldEtleRgBIAEoCRITCgtqc29uUHJvZmlsZRgCIAEo",
          "CRIYChBzZXJ2ZXJfdGltZXN0YW1wGAMgASgDIkMKEkdldFByb2ZpbGVSZXNw",
          "b25zZRITCgtqc29uUHJvZmlsZRgBIAEoCRIYChBzZXJ2ZXJfdGltZXN0YW1w",
          "GAIgASgDIikKFENyZWF0ZVByb2ZpbGVSZXF1ZXN0EhEKCXNlY3JldEtleRgB",
          "IAEoCSITChFHZXRQcm9maWxlUmVxdWVzdCJICg5CdXlJdGVtUmVxdWVzdBIO",
          "CgZJdGVtSWQYASABKAkSDwoHSG9zdFVpZBgCIAEoCRIVCg1Ib3N0U2xvdElu",
          "ZGV4GAMgASgFIjkKEUNoYW5nZURpbm9SZXF1ZXN0EhMKC0hhbmdhckluZGV4",
          "GAEgASgFEg8KB0Rpbm9VaWQYAiABKAkiFAoSQ2hhbmdlRGlub1Jlc3BvbnNl",
          "IikKFUNoYW5nZU5pY2tuYW1lUmVxdWVzdBIQCghOaWNrbmFtZRgBIAEoCSIY",
          "ChZDaGFuZ2VOaWNrbmFtZVJlc3BvbnNlIigKFENoZWNrTmlja05hbWVSZXF1",
          "ZXN0EhAKCE5pY2tuYW1lGAEgASgJIsYBChVDaGVja05pY2tuYW1lUmVzcG9u",
          "c2USSwoFZXJyb3IYASABKA4yPC5GdWxsTWV0YWxNb25zdGVycy5NZXRhLlBy",
          "b3RvY29sLkNoZWNrTmlja25hbWVSZXNwb25zZS5FcnJvciJgCgVFcnJvchIG",
          "CgJPSxAAEhAKDEFMUkVBRFlfVVNFRBABEg4KClNIT1JUX05BTUUQAhINCglM",
          "T05HX05BTUUQAxIPCgtCQURfU1lNQk9MUxAEEg0KCVBST0ZBTklUWRAFIkkK",
          "EkVxdWlwV2VhcG9uUmVxdWVzdBIPCgdIb3N0VWlkGAEgASgJEhEKCVNsb3RJ",
          "bmRleBgCIAEoBRIPCgdJdGVtVWlkGAMgASgJIhUKE0VxdWlwV2VhcG9uUmVz",
          "cG9uc2UiKQoUVW5lcXVpcFdlYXBvblJlcXVlc3QSEQoJV2VhcG9uVWlkGAEg",
          "ASgJIhcKFVVuZXF1aXBXZWFwb25SZXNwb25zZSJEChJVcGdyYWRlSXRlbVJl",
          "cXVlc3QSDgoGSXRlbUlkGAEgASgJEg0KBUxldmVsGAIgASgFEg8KB2luc3Rh",
          "bnQYAyABKAgikwIKE1VwZ3JhZGVJdGVtUmVzcG9uc2USRQoPQ3VycmVudEN1",
          "cnJlbmN5GAEgAygLMiwuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2Nv",
          "bC5DdXJyZW5jeUR0bxJDCg1DdXJyZW5jeURlbHRhGAIgAygLMiwuRnVsbE1l",
          "dGFsTW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5DdXJyZW5jeUR0bxIVCg1Gcm9t",
          "VGltZXN0YW1wGAMgASgDEhQKDEVuZFRpbWVzdGFtcBgEIAEoAxJDCg1GdWxs",
          "U2tpcFByaWNlGAUgASgLMiwuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90",
          "b2NvbC5DdXJyZW5jeUR0byIkChJTa2lwVXBncmFkZVJlcXVlc3QSDgoGSXRl",
          "bUlkGAEgASgJIrEBChNTa2lwVXBncmFkZVJlc3BvbnNlEg4KBkRhdGFJZBgB",
          "IAEoCRJFCg9DdXJyZW50Q3VycmVuY3kYAiADKAsyLC5GdWxsTWV0YWxNb25z",
          "dGVycy5NZXRhLlByb3RvY29sLkN1cnJlbmN5RHRvEkMKDUN1cnJlbmN5RGVs",
          "dGEYAyADKAsyLC5GdWxsTWV0YWxNb25zdGVycy5NZXRhLlByb3RvY29sLkN1",
          "cnJlbmN5RHRvIiUKEEJhdHRsZVJlcXVlc3REdG8SEQoJYmF0dGxlX2lkGAEg",
          "ASgJMpkBChRQcm9maWxlQ3JlYXRlU2VydmljZRKAAQoNQ3JlYXRlUHJvZmls",
          "ZRI1LkZ1bGxNZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wuQ3JlYXRlUHJv",
          "ZmlsZVJlcXVlc3QaNi5GdWxsTWV0YWxNb25zdGVycy5NZXRhLlByb3RvY29s",
          "LkNyZWF0ZVByb2ZpbGVSZXNwb25zZSIAMocMCg5Qcm9maWxlU2VydmljZRJ3",
          "CgpHZXRQcm9maWxlEjIuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2Nv",
          "bC5HZXRQcm9maWxlUmVxdWVzdBozLkZ1bGxNZXRhbE1vbnN0ZXJzLk1ldGEu",
          "UHJvdG9jb2wuR2V0UHJvZmlsZVJlc3BvbnNlIgASbgoHQnV5SXRlbRIvLkZ1",
          "bGxNZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wuQnV5SXRlbVJlcXVlc3Qa",
          "MC5GdWxsTWV0YWxNb25zdGVycy5NZXRhLlByb3RvY29sLkJ1eUl0ZW1SZXNw",
          "b25zZSIAEncKCkNoYW5nZURpbm8SMi5GdWxsTWV0YWxNb25zdGVycy5NZXRh",
          "LlByb3RvY29sLkNoYW5nZURpbm9SZXF1ZXN0GjMuRnVsbE1ldGFsTW9uc3Rl",
          "cnMuTWV0YS5Qcm90b2NvbC5DaGFuZ2VEaW5vUmVzcG9uc2UiABKDAQoOQ2hh",
          "bmdlTmlja25hbWUSNi5GdWxsTWV0YWxNb25zdGVycy5NZXRhLlByb3RvY29s",
          "LkNoYW5nZU5pY2tuYW1lUmVxdWVzdBo3LkZ1bGxNZXRhbE1vbnN0ZXJzLk1l",
          "dGEuUHJvdG9jb2wuQ2hhbmdlTmlja25hbWVSZXNwb25zZSIAEoABCg1DaGVj",
          "a05pY2tuYW1lEjUuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5D",
          "aGVja05pY2tOYW1lUmVxdWVzdBo2LkZ1bGxNZXRhbE1vbnN0ZXJzLk1ldGEu",
          "UHJvdG9jb2wuQ2hlY2tOaWNrbmFtZVJlc3BvbnNlIgASegoLRXF1aXBXZWFw",
          "b24SMy5GdWxsTWV0YWxNb25zdGVycy5NZXRhLlByb3RvY29sLkVxdWlwV2Vh",
          "cG9uUmVxdWVzdBo0LkZ1bGxNZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wu",
          "RXF1aXBXZWFwb25SZXNwb25zZSIAEoABCg1VbmVxdWlwV2VhcG9uEjUuRnVs",
          "bE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5VbmVxdWlwV2VhcG9uUmVx",
          "dWVzdBo2LkZ1bGxNZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wuVW5lcXVp",
          "cFdlYXBvblJlc3BvbnNlIgASegoLVXBncmFkZUl0ZW0SMy5GdWxsTWV0YWxN",
          "b25zdGVycy5NZXRhLlByb3RvY29sLlVwZ3JhZGVJdGVtUmVxdWVzdBo0LkZ1",
          "bGxNZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wuVXBncmFkZUl0ZW1SZXNw",
          "b25zZSIAEnoKC1NraXBVcGdyYWRlEjMuRnVsbE1ldGFsTW9uc3RlcnMuTWV0",
          "YS5Qcm90b2NvbC5Ta2lwVXBncmFkZVJlcXVlc3QaNC5GdWxsTWV0YWxNb25z",
          "dGVycy5NZXRhLlByb3RvY29sLlNraXBVcGdyYWRlUmVzcG9uc2UiABKGAQoM",
          "QmF0dGxlUmVzdWx0EjEuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2Nv",
          "bC5CYXR0bGVSZXF1ZXN0RHRvGkEuRnVsbE1ldGFsTW9uc3RlcnMuTWF0Y2ht",
          "YWtpbmcuUHJvdG9jb2wuQ2FsY3VsYXRlZEJhdHRsZVJlc3VsdER0byIAEoAB",
          "Cg1HZXRBdHRyaWJ1dGVzEjUuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90",
          "b2NvbC5BdHRyaWJ1dGVzUmVxdWVzdER0bxo2LkZ1bGxNZXRhbE1vbnN0ZXJz",
          "Lk1ldGEuUHJvdG9jb2wuQXR0cmlidXRlc1Jlc3BvbnNlRHRvIgAShgEKDVNl",
          "dEF0dHJpYnV0ZXMSOC5GdWxsTWV0YWxNb25zdGVycy5NZXRhLlByb3RvY29s",
          "LlNldEF0dHJpYnV0ZXNSZXF1ZXN0RHRvGjkuRnVsbE1ldGFsTW9uc3RlcnMu",
          "TWV0YS5Qcm90b2NvbC5TZXRBdHRyaWJ1dGVzUmVzcG9uc2VEdG8iAEIuChVh",
          "enVyZ2FtZXMuZm1tLnByb2ZpbGVCE1Byb2ZpbGVTZXJ2aWNlUHJvdG9QAWIG",
          "cHJvdG8z"));
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { global::FullMetalMonsters.Meta.Protocol.CommonsReflection.Descriptor, global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor, },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto), global::FullMetalMonsters.Meta.Protocol.AttributesRequestDto.Parser, new[]{ "Keys" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto), global::FullMetalMonsters.Meta.Protocol.AttributesResponseDto.Parser, new[]{ "Attributes" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto), global::FullMetalMonsters.Meta.Protocol.SetAttributesRequestDto.Parser, new[]{ "Attributes" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto), global::FullMetalMonsters.Meta.Protocol.SetAttributesResponseDto.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.ResultResponse), global::FullMetalMonsters.Meta.Protocol.ResultResponse.Parser, new[]{ "ErrorCode", "ErrorDescription" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.BuyItemResponse), global::FullMetalMonsters.Meta.Protocol.BuyItemResponse.Parser, new[]{ "ItemJson" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.CreateProfileResponse), global::FullMetalMonsters.Meta.Protocol.CreateProfileResponse.Parser, new[]{ "SecretKey", "JsonProfile", "ServerTimestamp" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.GetProfileResponse), global::FullMetalMonsters.Meta.Protocol.GetProfileResponse.Parser, new[]{ "JsonProfile", "ServerTimestamp" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.CreateProfileRequest), global::FullMetalMonsters.Meta.Protocol.CreateProfileRequest.Parser, new[]{ "SecretKey" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.GetProfileRequest), global::FullMetalMonsters.Meta.Protocol.GetProfileRequest.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.BuyItemRequest), global::FullMetalMonsters.Meta.Protocol.BuyItemRequest.Parser, new[]{ "ItemId", "HostUid", "HostSlotIndex" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest), global::FullMetalMonsters.Meta.Protocol.ChangeDinoRequest.Parser, new[]{ "HangarIndex", "DinoUid" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse), global::FullMetalMonsters.Meta.Protocol.ChangeDinoResponse.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest), global::FullMetalMonsters.Meta.Protocol.ChangeNicknameRequest.Parser, new[]{ "Nickname" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse), global::FullMetalMonsters.Meta.Protocol.ChangeNicknameResponse.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest), global::FullMetalMonsters.Meta.Protocol.CheckNickNameRequest.Parser, new[]{ "Nickname" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse), global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse.Parser, new[]{ "Error" }, null, new[]{ typeof(global::FullMetalMonsters.Meta.Protocol.CheckNicknameResponse.Types.Error) }, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest), global::FullMetalMonsters.Meta.Protocol.EquipWeaponRequest.Parser, new[]{ "HostUid", "SlotIndex", "ItemUid" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse), global::FullMetalMonsters.Meta.Protocol.EquipWeaponResponse.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest), global::FullMetalMonsters.Meta.Protocol.UnequipWeaponRequest.Parser, new[]{ "WeaponUid" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse), global::FullMetalMonsters.Meta.Protocol.UnequipWeaponResponse.Parser, null, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest), global::FullMetalMonsters.Meta.Protocol.UpgradeItemRequest.Parser, new[]{ "ItemId", "Level", "Instant" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse), global::FullMetalMonsters.Meta.Protocol.UpgradeItemResponse.Parser, new[]{ "CurrentCurrency", "CurrencyDelta", "FromTimestamp", "EndTimestamp", "FullSkipPrice" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest), global::FullMetalMonsters.Meta.Protocol.SkipUpgradeRequest.Parser, new[]{ "ItemId" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse), global::FullMetalMonsters.Meta.Protocol.SkipUpgradeResponse.Parser, new[]{ "DataId", "CurrentCurrency", "CurrencyDelta" }, null, null, null),
          new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Meta.Protocol.BattleRequestDto), global::FullMetalMonsters.Meta.Protocol.BattleRequestDto.Parser, new[]{ "BattleId" }, null, null, null)
        }));
  }
  #endregion
}

}

#endregion Designer generated code
