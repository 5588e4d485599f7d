/*
 * Builds the protobuf file descriptor for the matchmaking messages and services, once per process,
 * and links each message and enum to its C# type so Google.Protobuf can parse, serialize and
 * reflect over them. The static constructor decodes a Base64 text into serialized descriptor
 * bytes. It then passes those bytes to FileDescriptor.FromGeneratedCode, along with the descriptor
 * from CommonsReflection this file depends on and a table of CLR types, parsers, property names,
 * oneof names and nested enums. The result is stored in one private static field, which the public
 * Descriptor property returns. The runtime runs the static constructor before the first static
 * member access, so callers need no setup call and just read Descriptor.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace FullMetalMonsters.Matchmaking.Protocol {

  /// <summary>Holder for reflection information generated from matchmaking.proto</summary>
  public static partial class MatchmakingReflection {

    #region Descriptor
    /// <summary>File descriptor for matchmaking.proto</summary>
    public static pbr::FileDescriptor Descriptor {
      // Returns the descriptor built by the static constructor, which the runtime runs before this
      // getter is first used, so the value is already set here. If that constructor threw, for
      // example on malformed Base64 text or a failed descriptor build, every access to this
      // property throws TypeInitializationException rather than returning null.
      get { return descriptor; }
    }
    /// <summary>
    /// Assigned once, in the static constructor below, and read through Descriptor, so every caller
    /// shares the same descriptor instance.
    /// </summary>
    private static pbr::FileDescriptor descriptor;

    /// <summary>
    /// The runtime runs this at most once, before the first access to Descriptor, and makes other
    /// threads wait until it finishes, so concurrent first readers all see the same fully built
    /// descriptor. The two steps must stay in this order, decoding the bytes before building from
    /// them. Reading CommonsReflection.Descriptor inside the build call triggers that class's own
    /// static initialization first, so the dependency descriptor exists before this one refers to
    /// it.
    /// </summary>
    static MatchmakingReflection() {
      // string.Concat joins the pieces in their listed order into one Base64 text, and
      // FromBase64String turns each group of four characters into up to three bytes. The split
      // into pieces only keeps lines short, so re-splitting them differently yields the same
      // bytes, while reordering, dropping or editing any piece corrupts the descriptor. Malformed
      // text makes FromBase64String throw FormatException, which then surfaces as
      // TypeInitializationException on later uses of this class.
      byte[] descriptorData = global::System.Convert.FromBase64String(
          string.Concat(
            "ChFtYXRjaG1ha2luZy5wcm90bxImRnVsbE1ldGFsTW9uc3RlcnMuTWF0Y2ht",
            "YWtpbmcuUHJvdG9jb2waDWNvbW1vbnMucHJvdG8iagoTRmluZE1hdGNoUmVx",
            "dWVzdER0bxIRCglwbGF5ZXJfaWQYASABKAkSQAoKYXR0cmlidXRlcxgCIAMo",
            "CzIsLkZ1bGxNZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wuS2V5VmFsdWVE",
            "dG8itgYKFEZpbmRNYXRjaFJlc3BvbnNlRHRvEnEKE2ludGVybWVkaWF0ZV9y",
            "ZXN1bHQYASABKAsyUi5GdWxsTWV0YWxNb25zdGVycy5NYXRjaG1ha2luZy5Q",
            "cm90b2NvbC5GaW5kTWF0Y2hSZXNwb25zZUR0by5JbnRlcm1lZGlhdGVSZXN1",
            "bHREdG9IABJnCg5iYXR0bGVfYWRkcmVzcxgCIAEoCzJNLkZ1bGxNZXRhbE1v",
            "bnN0ZXJzLk1hdGNobWFraW5nLlByb3RvY29sLkZpbmRNYXRjaFJlc3BvbnNl",
            "RHRvLkJhdHRsZUFkZHJlc3NEdG9IABJqCgxsb2NhbF9iYXR0bGUYAyABKAsy",
            "Ui5GdWxsTWV0YWxNb25zdGVycy5NYXRjaG1ha2luZy5Qcm90b2NvbC5GaW5k",
            "TWF0Y2hSZXNwb25zZUR0by5Mb2NhbEJhdHRsZUNvbW1hbmREdG9IABpbChVJ",
            "bnRlcm1lZGlhdGVSZXN1bHREdG8SEwoLbnVtX3BsYXllcnMYASABKAUSFwoP",
            "bWF4X251bV9wbGF5ZXJzGAIgASgFEhQKDHdhaXRfdGltZV9tcxgDIAEoBRqj",
            "AQoQQmF0dGxlQWRkcmVzc0R0bxIWCg5zZXJ2ZXJfYWRkcmVzcxgBIAEoCRIR",
            "CgliYXR0bGVfaWQYAyABKAkSFgoObWFzdGVyX2FkZHJlc3MYBCABKAkSFAoM",
            "aGFuZ2FyX3Bvd2VyGAUgASgFEhoKEnNlcnZlcl9yYXdfYWRkcmVzcxgGIAEo",
            "CRIaChJtYXN0ZXJfcmF3X2FkZHJlc3MYByABKAkayAEKFUxvY2FsQmF0dGxl",
            "Q29tbWFuZER0bxIRCgliYXR0bGVfaWQYASABKAkSCwoDbWFwGAQgASgJEgwK",
            "BG1vZGUYBSABKAkSEwoLbWF4X3BsYXllcnMYBiABKAUSFAoMaW50cm9fYmF0",
            "dGxlGAcgASgIEhQKDGhhbmdhcl9wb3dlchgIIAEoBRJACgphdHRyaWJ1dGVz",
            "GAMgAygLMiwuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5LZXlW",
            "YWx1ZUR0b0IICgZyZXN1bHQiZAoTSGFyZE1hdGNoUmVxdWVzdER0bxILCgN0",
            "YWcYASABKAkSQAoKYXR0cmlidXRlcxgCIAMoCzIsLkZ1bGxNZXRhbE1vbnN0",
            "ZXJzLk1ldGEuUHJvdG9jb2wuS2V5VmFsdWVEdG8iLQoUSGFyZE1hdGNoUmVz",
            "cG9uc2VEdG8SFQoNbWF0Y2hlZF9jb3VudBgBIAEoBSLoAQoURmluZFBsYXll",
            "clJlcXVlc3REdG8SEQoJYmF0dGxlX2lkGAEgASgJEhYKDnNlcnZlcl9hZGRy",
            "ZXNzGAIgASgJEhMKC3NlcnZlcl9wb3J0GAMgASgFEhgKEGNhbmRpZGF0ZV9y",
            "YXRpbmcYBCABKAUSFwoPY3VycmVudF9wbGF5ZXJzGAUgAygJEg0KBWNvdW50",
            "GAYgASgFEhYKDm1hc3Rlcl9hZGRyZXNzGAcgASgJEhoKEnNlcnZlcl9yYXdf",
            "YWRkcmVzcxgIIAEoCRIaChJtYXN0ZXJfcmF3X2FkZHJlc3MYCSABKAkiZAoV",
            "RmluZFBsYXllclJlc3BvbnNlRHRvEksKCWNhbmRpZGF0ZRgBIAEoCzI4LkZ1",
            "bGxNZXRhbE1vbnN0ZXJzLk1hdGNobWFraW5nLlByb3RvY29sLkNhbmRpZGF0",
            "ZUluZm9EdG8iewoQQ2FuZGlkYXRlSW5mb0R0bxIRCglwbGF5ZXJfaWQYASAB",
            "KAkSDgoGc2VjcmV0GAIgASgJEgwKBHRlYW0YAyABKAUSDgoGcmF0aW5nGAQg",
            "ASgFEhAKCHNxdWFkX2lkGAUgASgJEhQKDGhhbmdhcl9wb3dlchgGIAEoBSL/",
            "AQoUQ3JlYXRlUm9vbVJlcXVlc3REdG8SEQoJYmF0dGxlX2lkGAEgASgJEgsK",
            "A21hcBgEIAEoCRIMCgRtb2RlGAUgASgJEhMKC21heF9wbGF5ZXJzGAYgASgF",
            "EhQKDGludHJvX2JhdHRsZRgHIAEoCBJMCgpjYW5kaWRhdGVzGAIgAygLMjgu",
            "RnVsbE1ldGFsTW9uc3RlcnMuTWF0Y2htYWtpbmcuUHJvdG9jb2wuQ2FuZGlk",
            "YXRlSW5mb0R0bxJACgphdHRyaWJ1dGVzGAMgAygLMiwuRnVsbE1ldGFsTW9u",
            "c3RlcnMuTWV0YS5Qcm90b2NvbC5LZXlWYWx1ZUR0byJLChVDcmVhdGVSb29t",
            "UmVzcG9uc2VEdG8SFgoOc2VydmVyX2FkZHJlc3MYASABKAkSGgoSc2VydmVy",
            "X3Jhd19hZGRyZXNzGAIgASgJIuwBCg9CYXR0bGVSZXN1bHREdG8SEQoJYmF0",
            "dGxlX2lkGAEgASgJEkgKB3Jlc3VsdHMYAiADKAsyNy5GdWxsTWV0YWxNb25z",
            "dGVycy5NYXRjaG1ha2luZy5Qcm90b2NvbC5QbGF5ZXJSZXN1bHREdG8SEAoI",
            "d2luX3RlYW0YAyABKAkSEAoIbWFwX25hbWUYBCABKAkSEwoLYmF0dGxlX21v",
            "ZGUYBSABKAkSQwoEYm90cxgGIAMoCzI1LkZ1bGxNZXRhbE1vbnN0ZXJzLk1h",
            "dGNobWFraW5nLlByb3RvY29sLkJvdFByb2ZpbGVEdG8ieQoNQm90UHJvZmls",
            "ZUR0bxIOCgZib3RfaWQYASABKAkSDAoEbmFtZRgGIAEoCRIWCgxyZWZlcmVu",
            "Y2VfaWQYBCABKAlIABIVCgtoYW5nYXJfanNvbhgFIAEoCUgAEhEKCWludmlz",
            "aWJsZRgDIAEoCEIICgZoYW5nYXIingMKD1BsYXllclJlc3VsdER0bxIRCglw",
            "bGF5ZXJfaWQYASABKAkSDgoGc2NvcmVzGAIgASgFEg8KB3RlYW1faWQYAyAB",
            "KAkSEAoIc3F1YWRfaWQYBCABKAkSVwoLZmluaXNoX3R5cGUYBSABKA4yQi5G",
            "dWxsTWV0YWxNb25zdGVycy5NYXRjaG1ha2luZy5Qcm90b2NvbC5QbGF5ZXJS",
            "ZXN1bHREdG8uRmluaXNoVHlwZRJGCgdkYW1hZ2VzGAYgAygLMjUuRnVsbE1l",
            "dGFsTW9uc3RlcnMuTWF0Y2htYWtpbmcuUHJvdG9jb2wuRGFtYWdlSW5mb0R0",
            "bxITCgt0b3RhbF9raWxscxgHIAEoBRIXCg9jYXB0dXJlZF9wb2ludHMYCCAB",
            "KAUSRQoFc3RhdHMYCSADKAsyNi5GdWxsTWV0YWxNb25zdGVycy5NYXRjaG1h",
            "a2luZy5Qcm90b2NvbC5CYXR0bGVTdGF0c0R0byIvCgpGaW5pc2hUeXBlEgYK",
            "Ak9LEAASCQoFTEVBVkUQARIOCgpESVNDT05ORUNUEAIiZgoNRGFtYWdlSW5m",
            "b0R0bxIYChB0YXJnZXRfcGxheWVyX2lkGAEgASgJEhYKDnRhcmdldF9kaW5v",
            "X2lkGAIgASgJEg4KBmRhbWFnZRgDIAEoBRITCgtvd25fZGlub19pZBgEIAEo",
            "CSJcCg5CYXR0bGVTdGF0c0R0bxILCgNrZXkYASABKAkSPQoHZW50cmllcxgC",
            "IAMoCzIsLkZ1bGxNZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wuS2V5VmFs",
            "dWVEdG8iuwEKGUNhbGN1bGF0ZWRCYXR0bGVSZXN1bHREdG8SEQoJYmF0dGxl",
            "X2lkGAEgASgJEhAKCG1hcF9uYW1lGAIgASgJEhMKC2JhdHRsZV9tb2RlGAMg",
            "ASgJEhAKCHdpbl90ZWFtGAQgASgJElIKB3Jlc3VsdHMYBSADKAsyQS5GdWxs",
            "TWV0YWxNb25zdGVycy5NYXRjaG1ha2luZy5Qcm90b2NvbC5DYWxjdWxhdGVk",
            "UGxheWVyUmVzdWx0RHRvItoDChlDYWxjdWxhdGVkUGxheWVyUmVzdWx0RHRv",
            "EhEKCXBsYXllcl9pZBgBIAEoCRIQCghuaWNrbmFtZRgMIAEoCRINCgVsZXZl",
            "bBgNIAEoBRIPCgd0ZWFtX2lkGAIgASgJEhIKCnRlYW1fcGxhY2UYCyABKAUS",
            "SwoNYmF0dGxlX3Jlc3VsdBgDIAEoDjI0LkZ1bGxNZXRhbE1vbnN0ZXJzLk1h",
            "dGNobWFraW5nLlByb3RvY29sLkJhdHRsZVJlc3VsdBJICgdyZXdhcmRzGAQg",
            "AygLMjcuRnVsbE1ldGFsTW9uc3RlcnMuTWF0Y2htYWtpbmcuUHJvdG9jb2wu",
            "QmF0dGxlUmV3YXJkRHRvEkIKDHRvdGFsX3Jld2FyZBgFIAMoCzIsLkZ1bGxN",
            "ZXRhbE1vbnN0ZXJzLk1ldGEuUHJvdG9jb2wuQ3VycmVuY3lEdG8SFwoPY2Fw",
            "dHVyZWRfcG9pbnRzGAcgASgFEhQKDHRvdGFsX2RhbWFnZRgIIAEoBRITCgt0",
            "b3RhbF9raWxscxgJIAEoBRJFCgVzdGF0cxgKIAMoCzI2LkZ1bGxNZXRhbE1v",
            "bnN0ZXJzLk1hdGNobWFraW5nLlByb3RvY29sLkJhdHRsZVN0YXRzRHRvIlwK",
            "D0JhdHRsZVJld2FyZER0bxILCgNrZXkYASABKAkSPAoGcmV3YXJkGAQgAygL",
            "MiwuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5DdXJyZW5jeUR0",
            "byIiChJQcm9wZXJ0eVJlcXVlc3REdG8SDAoEa2V5cxgBIAMoCSJXChNQcm9w",
            "ZXJ0eVJlc3BvbnNlRHRvEkAKCnByb3BlcnRpZXMYASADKAsyLC5GdWxsTWV0",
            "YWxNb25zdGVycy5NZXRhLlByb3RvY29sLktleVZhbHVlRHRvIrsBCg9TdGF0",
            "c1JlcXVlc3REdG8SEAoIaG9zdG5hbWUYASABKAkSEwoLYnJva2VyX3BvcnQY",
            "AiABKAUSEwoLbWFzdGVyX2hvc3QYBSABKAkSEwoLbWFzdGVyX3BvcnQYAyAB",
            "KAUSGgoSbWFzdGVyX3Jhd19hZGRyZXNzGAYgASgJEjsKBXN0YXRzGAQgAygL",
            "MiwuRnVsbE1ldGFsTW9uc3RlcnMuTWV0YS5Qcm90b2NvbC5LZXlWYWx1ZUR0",
            "byISChBTdGF0c1Jlc3BvbnNlRHRvIlMKF1JlZ2lzdGVyQ2xpZW50QmF0dGxl",
            "RHRvEhEKCWJhdHRsZV9pZBgBIAEoCRIQCghtYXBfbmFtZRgCIAEoCRITCgti",
            "YXR0bGVfbW9kZRgDIAEoCSIhCh9SZWdpc3RlckNsaWVudEJhdHRsZVJlc3Bv",
            "bnNlRHRvKjcKDEJhdHRsZVJlc3VsdBIICgROT05FEAASBwoDV0lOEAESCQoF",
            "TE9PU0UQAhIJCgVEUkFXThADMqcBChhDbGllbnRNYXRjaG1ha2luZ1NlcnZp",
            "Y2USigEKCUZpbmRNYXRjaBI7LkZ1bGxNZXRhbE1vbnN0ZXJzLk1hdGNobWFr",
            "aW5nLlByb3RvY29sLkZpbmRNYXRjaFJlcXVlc3REdG8aPC5GdWxsTWV0YWxN",
            "b25zdGVycy5NYXRjaG1ha2luZy5Qcm90b2NvbC5GaW5kTWF0Y2hSZXNwb25z",
            "ZUR0byIAMAEyqwEKHkNsaWVudE1hdGNobWFraW5nQ2hlYXRzU2VydmljZRKI",
            "AQoJSGFyZE1hdGNoEjsuRnVsbE1ldGFsTW9uc3RlcnMuTWF0Y2htYWtpbmcu",
            "UHJvdG9jb2wuSGFyZE1hdGNoUmVxdWVzdER0bxo8LkZ1bGxNZXRhbE1vbnN0",
            "ZXJzLk1hdGNobWFraW5nLlByb3RvY29sLkhhcmRNYXRjaFJlc3BvbnNlRHRv",
            "IgAyrQEKGkludGVybmFsTWF0Y2htYWtpbmdTZXJ2aWNlEo4BCgtGaW5kUGxh",
            "eWVycxI8LkZ1bGxNZXRhbE1vbnN0ZXJzLk1hdGNobWFraW5nLlByb3RvY29s",
            "LkZpbmRQbGF5ZXJSZXF1ZXN0RHRvGj0uRnVsbE1ldGFsTW9uc3RlcnMuTWF0",
            "Y2htYWtpbmcuUHJvdG9jb2wuRmluZFBsYXllclJlc3BvbnNlRHRvIgAwATKh",
            "AQoRUm9vbUJyb2tlclNlcnZpY2USiwEKCkNyZWF0ZVJvb20SPC5GdWxsTWV0",
            "YWxNb25zdGVycy5NYXRjaG1ha2luZy5Qcm90b2NvbC5DcmVhdGVSb29tUmVx",
            "dWVzdER0bxo9LkZ1bGxNZXRhbE1vbnN0ZXJzLk1hdGNobWFraW5nLlByb3Rv",
            "Y29sLkNyZWF0ZVJvb21SZXNwb25zZUR0byIAMqsBChhCYXR0bGVDYWxjdWxh",
            "dGlvblNlcnZpY2USjgEKDkJhdHRsZUZpbmlzaGVkEjcuRnVsbE1ldGFsTW9u",
            "c3RlcnMuTWF0Y2htYWtpbmcuUHJvdG9jb2wuQmF0dGxlUmVzdWx0RHRvGkEu",
            "RnVsbE1ldGFsTW9uc3RlcnMuTWF0Y2htYWtpbmcuUHJvdG9jb2wuQ2FsY3Vs",
            "YXRlZEJhdHRsZVJlc3VsdER0byIAMpkBChlQZXJmU3RhdHNDb2xsZWN0b3JT",
            "ZXJ2aWNlEnwKBVN0YXRzEjcuRnVsbE1ldGFsTW9uc3RlcnMuTWF0Y2htYWtp",
            "bmcuUHJvdG9jb2wuU3RhdHNSZXF1ZXN0RHRvGjguRnVsbE1ldGFsTW9uc3Rl",
            "cnMuTWF0Y2htYWtpbmcuUHJvdG9jb2wuU3RhdHNSZXNwb25zZUR0byIAMroB",
            "ChtDbGllbnRCYXR0bGVSZWdpc3RyeVNlcnZpY2USmgEKDENsaWVudEJhdHRs",
            "ZRI/LkZ1bGxNZXRhbE1vbnN0ZXJzLk1hdGNobWFraW5nLlByb3RvY29sLlJl",
            "Z2lzdGVyQ2xpZW50QmF0dGxlRHRvGkcuRnVsbE1ldGFsTW9uc3RlcnMuTWF0",
            "Y2htYWtpbmcuUHJvdG9jb2wuUmVnaXN0ZXJDbGllbnRCYXR0bGVSZXNwb25z",
            "ZUR0byIAQiYKEGF6dXJnYW1lcy5mbW0ubW1CEE1hdGNobWFraW5nUHJvdG9Q",
            "AWIGcHJvdG8z"));
      // FromGeneratedCode parses the bytes and links them to C# types by position. The first array
      // lists the file-level enums, here only BattleResult. Each following GeneratedClrTypeInfo
      // entry pairs a message, in declaration order, with its parser, property names, oneof names,
      // nested enums and nested messages. Adding, removing or reordering fields or messages
      // therefore means changing the bytes and these arrays together. For example,
      // FindMatchResponseDto lists three properties, one oneof named Result and three nested
      // message entries. BotProfileDto declares oneof Hangar, and StatsResponseDto and
      // RegisterClientBattleResponseDto pass null property names.
      descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
          new pbr::FileDescriptor[] { global::FullMetalMonsters.Meta.Protocol.CommonsReflection.Descriptor, },
          new pbr::GeneratedClrTypeInfo(new[] {typeof(global::FullMetalMonsters.Matchmaking.Protocol.BattleResult), }, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto), global::FullMetalMonsters.Matchmaking.Protocol.FindMatchRequestDto.Parser, new[]{ "PlayerId", "Attributes" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto), global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Parser, new[]{ "IntermediateResult", "BattleAddress", "LocalBattle" }, new[]{ "Result" }, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.IntermediateResultDto), global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.IntermediateResultDto.Parser, new[]{ "NumPlayers", "MaxNumPlayers", "WaitTimeMs" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.BattleAddressDto), global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.BattleAddressDto.Parser, new[]{ "ServerAddress", "BattleId", "MasterAddress", "HangarPower", "ServerRawAddress", "MasterRawAddress" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.LocalBattleCommandDto), global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.LocalBattleCommandDto.Parser, new[]{ "BattleId", "Map", "Mode", "MaxPlayers", "IntroBattle", "HangarPower", "Attributes" }, null, null, null)}),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto), global::FullMetalMonsters.Matchmaking.Protocol.HardMatchRequestDto.Parser, new[]{ "Tag", "Attributes" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto), global::FullMetalMonsters.Matchmaking.Protocol.HardMatchResponseDto.Parser, new[]{ "MatchedCount" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto), global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerRequestDto.Parser, new[]{ "BattleId", "ServerAddress", "ServerPort", "CandidateRating", "CurrentPlayers", "Count", "MasterAddress", "ServerRawAddress", "MasterRawAddress" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto), global::FullMetalMonsters.Matchmaking.Protocol.FindPlayerResponseDto.Parser, new[]{ "Candidate" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.CandidateInfoDto), global::FullMetalMonsters.Matchmaking.Protocol.CandidateInfoDto.Parser, new[]{ "PlayerId", "Secret", "Team", "Rating", "SquadId", "HangarPower" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto), global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomRequestDto.Parser, new[]{ "BattleId", "Map", "Mode", "MaxPlayers", "IntroBattle", "Candidates", "Attributes" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto), global::FullMetalMonsters.Matchmaking.Protocol.CreateRoomResponseDto.Parser, new[]{ "ServerAddress", "ServerRawAddress" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto), global::FullMetalMonsters.Matchmaking.Protocol.BattleResultDto.Parser, new[]{ "BattleId", "Results", "WinTeam", "MapName", "BattleMode", "Bots" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.BotProfileDto), global::FullMetalMonsters.Matchmaking.Protocol.BotProfileDto.Parser, new[]{ "BotId", "Name", "ReferenceId", "HangarJson", "Invisible" }, new[]{ "Hangar" }, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto), global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto.Parser, new[]{ "PlayerId", "Scores", "TeamId", "SquadId", "FinishType", "Damages", "TotalKills", "CapturedPoints", "Stats" }, null, new[]{ typeof(global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto.Types.FinishType) }, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.DamageInfoDto), global::FullMetalMonsters.Matchmaking.Protocol.DamageInfoDto.Parser, new[]{ "TargetPlayerId", "TargetDinoId", "Damage", "OwnDinoId" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.BattleStatsDto), global::FullMetalMonsters.Matchmaking.Protocol.BattleStatsDto.Parser, new[]{ "Key", "Entries" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto), global::FullMetalMonsters.Matchmaking.Protocol.CalculatedBattleResultDto.Parser, new[]{ "BattleId", "MapName", "BattleMode", "WinTeam", "Results" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.CalculatedPlayerResultDto), global::FullMetalMonsters.Matchmaking.Protocol.CalculatedPlayerResultDto.Parser, new[]{ "PlayerId", "Nickname", "Level", "TeamId", "TeamPlace", "BattleResult", "Rewards", "TotalReward", "CapturedPoints", "TotalDamage", "TotalKills", "Stats" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.BattleRewardDto), global::FullMetalMonsters.Matchmaking.Protocol.BattleRewardDto.Parser, new[]{ "Key", "Reward" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.PropertyRequestDto), global::FullMetalMonsters.Matchmaking.Protocol.PropertyRequestDto.Parser, new[]{ "Keys" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.PropertyResponseDto), global::FullMetalMonsters.Matchmaking.Protocol.PropertyResponseDto.Parser, new[]{ "Properties" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto), global::FullMetalMonsters.Matchmaking.Protocol.StatsRequestDto.Parser, new[]{ "Hostname", "BrokerPort", "MasterHost", "MasterPort", "MasterRawAddress", "Stats" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto), global::FullMetalMonsters.Matchmaking.Protocol.StatsResponseDto.Parser, null, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto), global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleDto.Parser, new[]{ "BattleId", "MapName", "BattleMode" }, null, null, null),
            new pbr::GeneratedClrTypeInfo(typeof(global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto), global::FullMetalMonsters.Matchmaking.Protocol.RegisterClientBattleResponseDto.Parser, null, null, null, null)
          }));
    }
    #endregion

  }
}

#endregion Designer generated code
