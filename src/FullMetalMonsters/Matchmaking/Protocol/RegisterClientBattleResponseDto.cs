/*
 * A protobuf message type that declares no fields of its own and carries only the unknown fields
 * read from input. Parsing sends every tag into that unknown set. Writing, sizing, equality,
 * hashing, merging and cloning all work on the set alone, so fields this type does not declare
 * survive a read-and-write round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace FullMetalMonsters.Matchmaking.Protocol {
#region Messages
public sealed partial class RegisterClientBattleResponseDto : pb::IMessage<RegisterClientBattleResponseDto> {
  /// <summary>
  /// A shared parser whose factory creates an empty instance for MergeFrom to fill.
  /// </summary>
  private static readonly pb::MessageParser<RegisterClientBattleResponseDto> _parser = new pb::MessageParser<RegisterClientBattleResponseDto>(() => new RegisterClientBattleResponseDto());
  /// <summary>
  /// Stays null until a field is read or merged in. Every member treats null as "no data".
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<RegisterClientBattleResponseDto> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 22 is this message's position in the file's message types, which follow declaration
    // order.
    get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.MessageTypes[22]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RegisterClientBattleResponseDto() {
    // This is a partial hook. When no implementation exists, the language drops the call.
    OnConstruction();
  }

  partial void OnConstruction();

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RegisterClientBattleResponseDto(RegisterClientBattleResponseDto other) : this() {
    // Clones the unknown fields so that the copy and the original share no mutable set.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public RegisterClientBattleResponseDto Clone() {
    return new RegisterClientBattleResponseDto(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    return Equals(other as RegisterClientBattleResponseDto);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(RegisterClientBattleResponseDto other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Two empty messages both hold null here, so they compare equal.
    if (!object.Equals(_unknownFields, other._unknownFields)) return false;
    return true;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // An empty message hashes to 1. Any unknown fields are mixed in with XOR.
    int hash = 1;
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    if (_unknownFields != null) {
      // Writes the preserved fields back unchanged. An empty message writes zero bytes.
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    int size = 0;
    if (_unknownFields != null) {
      // For example, an unknown varint field 1 holding 150 adds 3 bytes: tag 0x08 plus 0x96 0x01.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(RegisterClientBattleResponseDto other) {
    if (other == null) {
      return;
    }
    // Merging a null message does nothing. Otherwise the fields are appended, and the set is
    // created on first use.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop. MergeFieldFrom consumes each
    // tag's value, so the next read lands on the following field.
    while ((tag = input.ReadTag()) != 0) {
      _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
    }
  }
}
#endregion

}

#endregion Designer generated code
