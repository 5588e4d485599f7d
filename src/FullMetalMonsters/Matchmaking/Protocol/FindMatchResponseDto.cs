/*
 * Defines a protobuf message that a server sends back for a find-match request, holding at most
 * one of three results. The three possible results are a progress report of three integers, a set
 * of battle connection strings, or a local battle command with key/value attributes. Incoming
 * bytes go through Parser or MergeFrom(CodedInputStream), which dispatches on wire tags into the
 * typed properties; WriteTo and CalculateSize walk the same fields in the same order to emit
 * bytes. Within FindMatchResponseDto, result_ and resultCase_ are shared state that the property
 * setters always change together. Tags the reader does not recognize are kept in _unknownFields
 * and written back out, so they survive a parse/serialize round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace FullMetalMonsters.Matchmaking.Protocol {

  /// <summary>
  /// Server to client matchmaking response
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public sealed class FindMatchResponseDto : pb::IMessage<FindMatchResponseDto> {
    /// <summary>
    /// A single static parser serves every caller; its factory makes an empty instance that the
    /// parser then fills from the input.
    /// </summary>
    private static readonly pb::MessageParser<FindMatchResponseDto> _parser = new pb::MessageParser<FindMatchResponseDto>(() => new FindMatchResponseDto());
    /// <summary>
    /// Stays null until a tag this class does not handle is read; copy, merge, equality, hashing
    /// and writing all carry it along with the known fields.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pb::MessageParser<FindMatchResponseDto> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up the entry at index 1 of the message types in MatchmakingReflection's file
      // descriptor, so this index must follow the order in which messages are declared in that
      // schema.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.MessageTypes[1]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FindMatchResponseDto() {
    }

    /// <summary>
    /// Deep-copies only the active result case through that sub-message's own Clone, so the copy
    /// never shares a sub-message object with the source; with case None, the copy's result stays
    /// null.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FindMatchResponseDto(FindMatchResponseDto other) : this() {
      switch (other.ResultCase) {
        case ResultOneofCase.IntermediateResult:
          IntermediateResult = other.IntermediateResult.Clone();
          break;
        case ResultOneofCase.BattleAddress:
          BattleAddress = other.BattleAddress.Clone();
          break;
        case ResultOneofCase.LocalBattle:
          LocalBattle = other.LocalBattle.Clone();
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public FindMatchResponseDto Clone() {
      // Goes through the copy constructor, so the clone is deep for the sub-message and
      // independent of this instance.
      return new FindMatchResponseDto(this);
    }

    /// <summary>Field number for the "intermediateResult" field.</summary>
    public const int IntermediateResultFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.IntermediateResultDto IntermediateResult {
      // Returns null whenever another case, or no case, is active, even if result_ holds an
      // object; the cast is safe because resultCase_ is only set to IntermediateResult together
      // with an object of that type.
      get { return resultCase_ == ResultOneofCase.IntermediateResult ? (global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.IntermediateResultDto) result_ : null; }
      set {
        // Assigning null to any of the three result properties sets the case to None and drops
        // whatever result was active, even one of another case; a non-null value replaces any
        // other case.
        result_ = value;
        resultCase_ = value == null ? ResultOneofCase.None : ResultOneofCase.IntermediateResult;
      }
    }

    /// <summary>Field number for the "battleAddress" field.</summary>
    public const int BattleAddressFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.BattleAddressDto BattleAddress {
      get { return resultCase_ == ResultOneofCase.BattleAddress ? (global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.BattleAddressDto) result_ : null; }
      set {
        result_ = value;
        resultCase_ = value == null ? ResultOneofCase.None : ResultOneofCase.BattleAddress;
      }
    }

    /// <summary>Field number for the "localBattle" field.</summary>
    public const int LocalBattleFieldNumber = 3;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.LocalBattleCommandDto LocalBattle {
      get { return resultCase_ == ResultOneofCase.LocalBattle ? (global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.LocalBattleCommandDto) result_ : null; }
      set {
        result_ = value;
        resultCase_ = value == null ? ResultOneofCase.None : ResultOneofCase.LocalBattle;
      }
    }

    /// <summary>
    /// Holds the one active sub-message as a plain object, and resultCase_ says which type it is;
    /// nothing else writes this field except the setters and ClearResult.
    /// </summary>
    private object result_;
    /// <summary>Enum of possible cases for the "result" oneof.</summary>
    public enum ResultOneofCase {
      None = 0,
      IntermediateResult = 1,
      BattleAddress = 2,
      LocalBattle = 3,
    }
    /// <summary>
    /// Starts as None, so a new or empty message reports no result and each of the three accessors
    /// returns null.
    /// </summary>
    private ResultOneofCase resultCase_ = ResultOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public ResultOneofCase ResultCase {
      get { return resultCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void ClearResult() {
      resultCase_ = ResultOneofCase.None;
      result_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override bool Equals(object other) {
      // The 'as' cast turns any object of another type into null, which the typed overload treats
      // as not equal.
      return Equals(other as FindMatchResponseDto);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool Equals(FindMatchResponseDto other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Each accessor returns null for an inactive case, so object.Equals(null, null) passes for
      // those. Two messages with different active cases fail at the first accessor that is
      // non-null on only one side, and active sub-messages are compared by value through their own
      // Equals.
      if (!object.Equals(IntermediateResult, other.IntermediateResult)) return false;
      if (!object.Equals(BattleAddress, other.BattleAddress)) return false;
      if (!object.Equals(LocalBattle, other.LocalBattle)) return false;
      if (ResultCase != other.ResultCase) return false;
      // Unknown fields must also match, so two messages with equal known fields but different
      // unread tags are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override int GetHashCode() {
      // The hash covers the same parts that Equals compares, so equal messages hash equally.
      // Example: an empty message gives 1 XOR 0 (case None) = 1.
      int hash = 1;
      if (resultCase_ == ResultOneofCase.IntermediateResult) hash ^= IntermediateResult.GetHashCode();
      if (resultCase_ == ResultOneofCase.BattleAddress) hash ^= BattleAddress.GetHashCode();
      if (resultCase_ == ResultOneofCase.LocalBattle) hash ^= LocalBattle.GetHashCode();
      hash ^= (int) resultCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public override string ToString() {
      // Produces JSON text meant for logs and debugging, not for the wire.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
      // Tag 10 is field 1 shifted left three bits with wire type 2 (length-delimited): (1 << 3) |
      // 2. Only the active case is written, so an empty message with no unknown fields serializes
      // to zero bytes.
      if (resultCase_ == ResultOneofCase.IntermediateResult) {
        output.WriteRawTag(10);
        output.WriteMessage(IntermediateResult);
      }
      if (resultCase_ == ResultOneofCase.BattleAddress) {
        // Tag 18 = (2 << 3) | 2, field 2 as a length-delimited sub-message.
        output.WriteRawTag(18);
        output.WriteMessage(BattleAddress);
      }
      if (resultCase_ == ResultOneofCase.LocalBattle) {
        // Tag 26 = (3 << 3) | 2, field 3 as a length-delimited sub-message.
        output.WriteRawTag(26);
        output.WriteMessage(LocalBattle);
      }
      if (_unknownFields != null) {
        // Unknown fields are appended after the known ones, so tags read earlier go back out
        // unchanged.
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public int CalculateSize() {
      int size = 0;
      if (resultCase_ == ResultOneofCase.IntermediateResult) {
        // One byte covers the tag, and ComputeMessageSize adds the length prefix plus the
        // sub-message body; this sum must match what WriteTo emits for the same case.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(IntermediateResult);
      }
      if (resultCase_ == ResultOneofCase.BattleAddress) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BattleAddress);
      }
      if (resultCase_ == ResultOneofCase.LocalBattle) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(LocalBattle);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(FindMatchResponseDto other) {
      // Merging from null is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // If other's case matches this one, the nested messages merge field by field. If the cases
      // differ, the accessor here returns null, so a fresh sub-message is created, replacing the
      // current case, and is then filled from other. Example: this holds BattleAddress and other
      // holds IntermediateResult; afterward this holds a copy of that IntermediateResult and the
      // address is gone. When other has case None, this keeps its own result.
      switch (other.ResultCase) {
        case ResultOneofCase.IntermediateResult:
          if (IntermediateResult == null) {
            IntermediateResult = new global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.IntermediateResultDto();
          }
          IntermediateResult.MergeFrom(other.IntermediateResult);
          break;
        case ResultOneofCase.BattleAddress:
          if (BattleAddress == null) {
            BattleAddress = new global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.BattleAddressDto();
          }
          BattleAddress.MergeFrom(other.BattleAddress);
          break;
        case ResultOneofCase.LocalBattle:
          if (LocalBattle == null) {
            LocalBattle = new global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.LocalBattleCommandDto();
          }
          LocalBattle.MergeFrom(other.LocalBattle);
          break;
      }

      // Unknown fields from both messages are combined instead of one set replacing the other.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or at the end of the enclosing length-delimited
      // block, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Any tag not listed below is kept as an unknown field, including a known field number
            // sent with another wire type (field 1 as tag 8, a varint, lands here).
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            // A fresh builder is seeded from the current value only when the same case is already
            // active, so repeated occurrences of field 1 merge together. Assigning it afterward
            // switches the case, so among the three fields the last one read wins.
            global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.IntermediateResultDto subBuilder = new global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.IntermediateResultDto();
            if (resultCase_ == ResultOneofCase.IntermediateResult) {
              subBuilder.MergeFrom(IntermediateResult);
            }
            input.ReadMessage(subBuilder);
            IntermediateResult = subBuilder;
            break;
          }
          case 18: {
            // Same pattern as tag 10: seed from an existing BattleAddress, read the bytes into the
            // builder, then make it the active case.
            global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.BattleAddressDto subBuilder = new global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.BattleAddressDto();
            if (resultCase_ == ResultOneofCase.BattleAddress) {
              subBuilder.MergeFrom(BattleAddress);
            }
            input.ReadMessage(subBuilder);
            BattleAddress = subBuilder;
            break;
          }
          case 26: {
            // Same pattern for LocalBattle; any earlier IntermediateResult or BattleAddress read
            // from this input is dropped when this assignment switches the case.
            global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.LocalBattleCommandDto subBuilder = new global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Types.LocalBattleCommandDto();
            if (resultCase_ == ResultOneofCase.LocalBattle) {
              subBuilder.MergeFrom(LocalBattle);
            }
            input.ReadMessage(subBuilder);
            LocalBattle = subBuilder;
            break;
          }
        }
      }
    }

    #region Nested types
    /// <summary>Container for nested types declared in the FindMatchResponseDto message type.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public static class Types {
      /// <summary>
      /// When matchmaking takes long time, the response will be sent to the user in intermediate packets.
      /// </summary>
      public sealed class IntermediateResultDto : pb::IMessage<IntermediateResultDto> {
        /// <summary>
        /// Each nested message type has its own static parser, created the same way as the outer
        /// one.
        /// </summary>
        private static readonly pb::MessageParser<IntermediateResultDto> _parser = new pb::MessageParser<IntermediateResultDto>(() => new IntermediateResultDto());
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<IntermediateResultDto> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor {
          // Index 0 among the nested types of FindMatchResponseDto's descriptor, so it follows the
          // order in which the nested messages are declared.
          get { return global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Descriptor.NestedTypes[0]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public IntermediateResultDto() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public IntermediateResultDto(IntermediateResultDto other) : this() {
          // The three counters are value types, so plain assignment makes an independent copy.
          numPlayers_ = other.numPlayers_;
          maxNumPlayers_ = other.maxNumPlayers_;
          waitTimeMs_ = other.waitTimeMs_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public IntermediateResultDto Clone() {
          return new IntermediateResultDto(this);
        }

        /// <summary>Field number for the "numPlayers" field.</summary>
        public const int NumPlayersFieldNumber = 1;
        /// <summary>
        /// In this encoding, zero doubles as "not set": a zero counter is never written, and a
        /// receiver reads it back as 0.
        /// </summary>
        private int numPlayers_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int NumPlayers {
          get { return numPlayers_; }
          set {
            numPlayers_ = value;
          }
        }

        /// <summary>Field number for the "maxNumPlayers" field.</summary>
        public const int MaxNumPlayersFieldNumber = 2;
        private int maxNumPlayers_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int MaxNumPlayers {
          get { return maxNumPlayers_; }
          set {
            maxNumPlayers_ = value;
          }
        }

        /// <summary>Field number for the "waitTimeMs" field.</summary>
        public const int WaitTimeMsFieldNumber = 3;
        /// <summary>
        /// A plain int with no range check; a negative value is accepted and, as an int32 varint,
        /// takes ten bytes on the wire.
        /// </summary>
        private int waitTimeMs_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int WaitTimeMs {
          get { return waitTimeMs_; }
          set {
            waitTimeMs_ = value;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other) {
          return Equals(other as IntermediateResultDto);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(IntermediateResultDto other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // Compares the three integers directly, then the unknown fields.
          if (NumPlayers != other.NumPlayers) return false;
          if (MaxNumPlayers != other.MaxNumPlayers) return false;
          if (WaitTimeMs != other.WaitTimeMs) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode() {
          int hash = 1;
          // Zero fields are skipped, and int.GetHashCode returns the value itself. Example:
          // NumPlayers 3, MaxNumPlayers 4, WaitTimeMs 0 gives 1 ^ 3 ^ 4 = 6.
          if (NumPlayers != 0) hash ^= NumPlayers.GetHashCode();
          if (MaxNumPlayers != 0) hash ^= MaxNumPlayers.GetHashCode();
          if (WaitTimeMs != 0) hash ^= WaitTimeMs.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output) {
          // Tags 8, 16 and 24 are fields 1, 2 and 3 with wire type 0 (varint), e.g. (2 << 3) | 0 =
          // 16; zero values are left out.
          if (NumPlayers != 0) {
            output.WriteRawTag(8);
            output.WriteInt32(NumPlayers);
          }
          if (MaxNumPlayers != 0) {
            output.WriteRawTag(16);
            output.WriteInt32(MaxNumPlayers);
          }
          if (WaitTimeMs != 0) {
            output.WriteRawTag(24);
            output.WriteInt32(WaitTimeMs);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize() {
          int size = 0;
          if (NumPlayers != 0) {
            // One tag byte plus the varint length of the value. Example: NumPlayers 300 is a
            // two-byte varint, so the field costs 3 bytes.
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(NumPlayers);
          }
          if (MaxNumPlayers != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxNumPlayers);
          }
          if (WaitTimeMs != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(WaitTimeMs);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(IntermediateResultDto other) {
          if (other == null) {
            return;
          }
          // Only non-zero source values overwrite the target, so merging can never reset a counter
          // back to 0.
          if (other.NumPlayers != 0) {
            NumPlayers = other.NumPlayers;
          }
          if (other.MaxNumPlayers != 0) {
            MaxNumPlayers = other.MaxNumPlayers;
          }
          if (other.WaitTimeMs != 0) {
            WaitTimeMs = other.WaitTimeMs;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 8: {
                // If a tag repeats in the input, the last value read replaces earlier ones.
                NumPlayers = input.ReadInt32();
                break;
              }
              case 16: {
                MaxNumPlayers = input.ReadInt32();
                break;
              }
              case 24: {
                WaitTimeMs = input.ReadInt32();
                break;
              }
            }
          }
        }

      }

      /// <summary>
      /// addresses to server and master server and other attributes.
      /// </summary>
      public sealed class BattleAddressDto : pb::IMessage<BattleAddressDto> {
        /// <summary>
        /// Parser for the nested address message.
        /// </summary>
        private static readonly pb::MessageParser<BattleAddressDto> _parser = new pb::MessageParser<BattleAddressDto>(() => new BattleAddressDto());
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<BattleAddressDto> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor {
          // Index 1 among FindMatchResponseDto's nested types.
          get { return global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Descriptor.NestedTypes[1]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public BattleAddressDto() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public BattleAddressDto(BattleAddressDto other) : this() {
          // Strings are immutable, so sharing the references gives an independent copy.
          serverAddress_ = other.serverAddress_;
          battleId_ = other.battleId_;
          masterAddress_ = other.masterAddress_;
          hangarPower_ = other.hangarPower_;
          serverRawAddress_ = other.serverRawAddress_;
          masterRawAddress_ = other.masterRawAddress_;
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public BattleAddressDto Clone() {
          return new BattleAddressDto(this);
        }

        /// <summary>Field number for the "serverAddress" field.</summary>
        public const int ServerAddressFieldNumber = 1;
        /// <summary>
        /// String fields start as "" and are never null; the setter rejects null with an exception,
        /// so null cannot be used to mean "absent" here.
        /// </summary>
        private string serverAddress_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServerAddress {
          get { return serverAddress_; }
          set {
            serverAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "battleId" field.</summary>
        public const int BattleIdFieldNumber = 3;
        private string battleId_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string BattleId {
          get { return battleId_; }
          set {
            battleId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "masterAddress" field.</summary>
        public const int MasterAddressFieldNumber = 4;
        private string masterAddress_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MasterAddress {
          get { return masterAddress_; }
          set {
            masterAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "hangarPower" field.</summary>
        public const int HangarPowerFieldNumber = 5;
        /// <summary>
        /// A plain int32 field with no range check; 0 is treated as unset when writing.
        /// </summary>
        private int hangarPower_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int HangarPower {
          get { return hangarPower_; }
          set {
            hangarPower_ = value;
          }
        }

        /// <summary>Field number for the "serverRawAddress" field.</summary>
        public const int ServerRawAddressFieldNumber = 6;
        private string serverRawAddress_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string ServerRawAddress {
          get { return serverRawAddress_; }
          set {
            serverRawAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "masterRawAddress" field.</summary>
        public const int MasterRawAddressFieldNumber = 7;
        private string masterRawAddress_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string MasterRawAddress {
          get { return masterRawAddress_; }
          set {
            masterRawAddress_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other) {
          return Equals(other as BattleAddressDto);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(BattleAddressDto other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          // The string comparison is by value (ordinal), not by reference.
          if (ServerAddress != other.ServerAddress) return false;
          if (BattleId != other.BattleId) return false;
          if (MasterAddress != other.MasterAddress) return false;
          if (HangarPower != other.HangarPower) return false;
          if (ServerRawAddress != other.ServerRawAddress) return false;
          if (MasterRawAddress != other.MasterRawAddress) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode() {
          int hash = 1;
          // Empty strings are skipped, matching WriteTo, which omits them.
          if (ServerAddress.Length != 0) hash ^= ServerAddress.GetHashCode();
          if (BattleId.Length != 0) hash ^= BattleId.GetHashCode();
          if (MasterAddress.Length != 0) hash ^= MasterAddress.GetHashCode();
          if (HangarPower != 0) hash ^= HangarPower.GetHashCode();
          if (ServerRawAddress.Length != 0) hash ^= ServerRawAddress.GetHashCode();
          if (MasterRawAddress.Length != 0) hash ^= MasterRawAddress.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output) {
          // Tags are 10, 26, 34, 40, 50 and 58 for fields 1, 3, 4, 5, 6 and 7; HangarPower uses
          // wire type 0, so its tag is (5 << 3) | 0 = 40, while the strings use wire type 2.
          // Fields are written in ascending field-number order.
          if (ServerAddress.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(ServerAddress);
          }
          if (BattleId.Length != 0) {
            output.WriteRawTag(26);
            output.WriteString(BattleId);
          }
          if (MasterAddress.Length != 0) {
            output.WriteRawTag(34);
            output.WriteString(MasterAddress);
          }
          if (HangarPower != 0) {
            output.WriteRawTag(40);
            output.WriteInt32(HangarPower);
          }
          if (ServerRawAddress.Length != 0) {
            output.WriteRawTag(50);
            output.WriteString(ServerRawAddress);
          }
          if (MasterRawAddress.Length != 0) {
            output.WriteRawTag(58);
            output.WriteString(MasterRawAddress);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize() {
          int size = 0;
          if (ServerAddress.Length != 0) {
            // ComputeStringSize counts the UTF-8 byte length plus its length prefix. Example:
            // "abc" is 1 + 3 = 4 bytes, plus 1 tag byte makes 5.
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ServerAddress);
          }
          if (BattleId.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(BattleId);
          }
          if (MasterAddress.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(MasterAddress);
          }
          if (HangarPower != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(HangarPower);
          }
          if (ServerRawAddress.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(ServerRawAddress);
          }
          if (MasterRawAddress.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(MasterRawAddress);
          }
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(BattleAddressDto other) {
          if (other == null) {
            return;
          }
          // Only non-empty source strings and a non-zero HangarPower overwrite the target; empty
          // values in other leave the target's values as they are.
          if (other.ServerAddress.Length != 0) {
            ServerAddress = other.ServerAddress;
          }
          if (other.BattleId.Length != 0) {
            BattleId = other.BattleId;
          }
          if (other.MasterAddress.Length != 0) {
            MasterAddress = other.MasterAddress;
          }
          if (other.HangarPower != 0) {
            HangarPower = other.HangarPower;
          }
          if (other.ServerRawAddress.Length != 0) {
            ServerRawAddress = other.ServerRawAddress;
          }
          if (other.MasterRawAddress.Length != 0) {
            MasterRawAddress = other.MasterRawAddress;
          }
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                // Unrecognized tags go to unknown fields so they can be written back out
                // unchanged.
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                // ReadString decodes a length-prefixed UTF-8 string; a repeated tag overwrites the
                // earlier value.
                ServerAddress = input.ReadString();
                break;
              }
              case 26: {
                BattleId = input.ReadString();
                break;
              }
              case 34: {
                MasterAddress = input.ReadString();
                break;
              }
              case 40: {
                HangarPower = input.ReadInt32();
                break;
              }
              case 50: {
                ServerRawAddress = input.ReadString();
                break;
              }
              case 58: {
                MasterRawAddress = input.ReadString();
                break;
              }
            }
          }
        }

      }

      /// <summary>
      /// local battle command in case we failed to connect to master due to network errors.
      /// </summary>
      public sealed class LocalBattleCommandDto : pb::IMessage<LocalBattleCommandDto> {
        /// <summary>
        /// Parser for the local battle command message.
        /// </summary>
        private static readonly pb::MessageParser<LocalBattleCommandDto> _parser = new pb::MessageParser<LocalBattleCommandDto>(() => new LocalBattleCommandDto());
        private pb::UnknownFieldSet _unknownFields;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pb::MessageParser<LocalBattleCommandDto> Parser { get { return _parser; } }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static pbr::MessageDescriptor Descriptor {
          // Index 2 among FindMatchResponseDto's nested types.
          get { return global::FullMetalMonsters.Matchmaking.Protocol.FindMatchResponseDto.Descriptor.NestedTypes[2]; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        pbr::MessageDescriptor pb::IMessage.Descriptor {
          get { return Descriptor; }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public LocalBattleCommandDto() {
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public LocalBattleCommandDto(LocalBattleCommandDto other) : this() {
          battleId_ = other.battleId_;
          map_ = other.map_;
          mode_ = other.mode_;
          maxPlayers_ = other.maxPlayers_;
          introBattle_ = other.introBattle_;
          hangarPower_ = other.hangarPower_;
          // The attribute list is cloned, so adding or removing entries on the copy leaves the
          // source's list unchanged.
          attributes_ = other.attributes_.Clone();
          _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public LocalBattleCommandDto Clone() {
          return new LocalBattleCommandDto(this);
        }

        /// <summary>Field number for the "battleId" field.</summary>
        public const int BattleIdFieldNumber = 1;
        private string battleId_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string BattleId {
          get { return battleId_; }
          set {
            battleId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "attributes" field.</summary>
        public const int AttributesFieldNumber = 3;
        /// <summary>
        /// The codec pairs tag 26, which is (3 &lt;&lt; 3) | 2, with KeyValueDto's parser; each
        /// list element goes over the wire as its own tag-26 record. The codec is shared by read,
        /// write and size.
        /// </summary>
        private static readonly pb::FieldCodec<global::FullMetalMonsters.Meta.Protocol.KeyValueDto> _repeated_attributes_codec
            = pb::FieldCodec.ForMessage(26, global::FullMetalMonsters.Meta.Protocol.KeyValueDto.Parser);
        /// <summary>
        /// The list is readonly and has no setter, so it is never null; callers change its contents
        /// in place.
        /// </summary>
        private readonly pbc::RepeatedField<global::FullMetalMonsters.Meta.Protocol.KeyValueDto> attributes_ = new pbc::RepeatedField<global::FullMetalMonsters.Meta.Protocol.KeyValueDto>();
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public pbc::RepeatedField<global::FullMetalMonsters.Meta.Protocol.KeyValueDto> Attributes {
          get { return attributes_; }
        }

        /// <summary>Field number for the "map" field.</summary>
        public const int MapFieldNumber = 4;
        private string map_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Map {
          get { return map_; }
          set {
            map_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "mode" field.</summary>
        public const int ModeFieldNumber = 5;
        private string mode_ = "";
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public string Mode {
          get { return mode_; }
          set {
            mode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
          }
        }

        /// <summary>Field number for the "maxPlayers" field.</summary>
        public const int MaxPlayersFieldNumber = 6;
        private int maxPlayers_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int MaxPlayers {
          get { return maxPlayers_; }
          set {
            maxPlayers_ = value;
          }
        }

        /// <summary>Field number for the "introBattle" field.</summary>
        public const int IntroBattleFieldNumber = 7;
        /// <summary>
        /// False is the default and is never written.
        /// </summary>
        private bool introBattle_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool IntroBattle {
          get { return introBattle_; }
          set {
            introBattle_ = value;
          }
        }

        /// <summary>Field number for the "hangarPower" field.</summary>
        public const int HangarPowerFieldNumber = 8;
        private int hangarPower_;
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int HangarPower {
          get { return hangarPower_; }
          set {
            hangarPower_ = value;
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override bool Equals(object other) {
          return Equals(other as LocalBattleCommandDto);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public bool Equals(LocalBattleCommandDto other) {
          if (ReferenceEquals(other, null)) {
            return false;
          }
          if (ReferenceEquals(other, this)) {
            return true;
          }
          if (BattleId != other.BattleId) return false;
          if (Map != other.Map) return false;
          if (Mode != other.Mode) return false;
          if (MaxPlayers != other.MaxPlayers) return false;
          if (IntroBattle != other.IntroBattle) return false;
          if (HangarPower != other.HangarPower) return false;
          // The list comparison checks count and then each element in order, so the same entries
          // in a different order are not equal.
          if(!attributes_.Equals(other.attributes_)) return false;
          return Equals(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetHashCode() {
          int hash = 1;
          if (BattleId.Length != 0) hash ^= BattleId.GetHashCode();
          if (Map.Length != 0) hash ^= Map.GetHashCode();
          if (Mode.Length != 0) hash ^= Mode.GetHashCode();
          if (MaxPlayers != 0) hash ^= MaxPlayers.GetHashCode();
          if (IntroBattle != false) hash ^= IntroBattle.GetHashCode();
          if (HangarPower != 0) hash ^= HangarPower.GetHashCode();
          // The list's hash is always mixed in, even when the list is empty, unlike the scalar
          // fields, which are skipped at their defaults.
          hash ^= attributes_.GetHashCode();
          if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
          }
          return hash;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override string ToString() {
          return pb::JsonFormatter.ToDiagnosticString(this);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void WriteTo(pb::CodedOutputStream output) {
          if (BattleId.Length != 0) {
            output.WriteRawTag(10);
            output.WriteString(BattleId);
          }
          // The attribute list (field 3) is written between BattleId (field 1) and Map (field 4),
          // keeping ascending field order; an empty list writes nothing.
          attributes_.WriteTo(output, _repeated_attributes_codec);
          if (Map.Length != 0) {
            // Tags are 34, 42, 48, 56 and 64 for fields 4 through 8; MaxPlayers, IntroBattle and
            // HangarPower use wire type 0 (varint), e.g. (7 << 3) | 0 = 56.
            output.WriteRawTag(34);
            output.WriteString(Map);
          }
          if (Mode.Length != 0) {
            output.WriteRawTag(42);
            output.WriteString(Mode);
          }
          if (MaxPlayers != 0) {
            output.WriteRawTag(48);
            output.WriteInt32(MaxPlayers);
          }
          if (IntroBattle != false) {
            output.WriteRawTag(56);
            output.WriteBool(IntroBattle);
          }
          if (HangarPower != 0) {
            output.WriteRawTag(64);
            output.WriteInt32(HangarPower);
          }
          if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
          }
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public int CalculateSize() {
          int size = 0;
          if (BattleId.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(BattleId);
          }
          if (Map.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Map);
          }
          if (Mode.Length != 0) {
            size += 1 + pb::CodedOutputStream.ComputeStringSize(Mode);
          }
          if (MaxPlayers != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(MaxPlayers);
          }
          if (IntroBattle != false) {
            // A true bool costs one tag byte and one value byte, 2 bytes in all.
            size += 1 + 1;
          }
          if (HangarPower != 0) {
            size += 1 + pb::CodedOutputStream.ComputeInt32Size(HangarPower);
          }
          // The codec sums, for each element, the tag byte, the length prefix and the element's
          // body.
          size += attributes_.CalculateSize(_repeated_attributes_codec);
          if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
          }
          return size;
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(LocalBattleCommandDto other) {
          if (other == null) {
            return;
          }
          if (other.BattleId.Length != 0) {
            BattleId = other.BattleId;
          }
          if (other.Map.Length != 0) {
            Map = other.Map;
          }
          if (other.Mode.Length != 0) {
            Mode = other.Mode;
          }
          if (other.MaxPlayers != 0) {
            MaxPlayers = other.MaxPlayers;
          }
          if (other.IntroBattle != false) {
            IntroBattle = other.IntroBattle;
          }
          if (other.HangarPower != 0) {
            HangarPower = other.HangarPower;
          }
          // Attributes are appended, not replaced. Example: a target with 2 entries merged with a
          // source of 3 ends with 5, and merging the same source twice duplicates its entries.
          attributes_.Add(other.attributes_);
          _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void MergeFrom(pb::CodedInputStream input) {
          uint tag;
          while ((tag = input.ReadTag()) != 0) {
            switch(tag) {
              default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
              case 10: {
                BattleId = input.ReadString();
                break;
              }
              case 26: {
                // Each tag-26 occurrence appends one parsed KeyValueDto, so list entries read from
                // the input accumulate in order.
                attributes_.AddEntriesFrom(input, _repeated_attributes_codec);
                break;
              }
              case 34: {
                Map = input.ReadString();
                break;
              }
              case 42: {
                Mode = input.ReadString();
                break;
              }
              case 48: {
                MaxPlayers = input.ReadInt32();
                break;
              }
              case 56: {
                // ReadBool reads a varint and treats any non-zero value as true.
                IntroBattle = input.ReadBool();
                break;
              }
              case 64: {
                HangarPower = input.ReadInt32();
                break;
              }
            }
          }
        }

      }

    }
    #endregion

  }

  #endregion Designer generated code
}

#pragma warning restore 1591, 0612, 3021
