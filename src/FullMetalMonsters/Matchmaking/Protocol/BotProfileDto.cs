/*
 * Defines a protobuf message describing one bot: an id, a display name, an invisible flag and a
 * "hangar" oneof that holds either a reference id or a JSON string, never both. The two oneof
 * properties share one object slot, hangar_, and hangarCase_ records which one it currently holds.
 * Setting either one replaces the other, and reading the inactive one returns "". Bytes enter
 * through Parser and MergeFrom(CodedInputStream) and leave through WriteTo, with CalculateSize
 * predicting the length. Defaults (empty strings, false) are not written and do not overwrite set
 * values on merge, and unrecognised tags are kept in _unknownFields.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace FullMetalMonsters.Matchmaking.Protocol {

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class BotProfileDto : pb::IMessage<BotProfileDto>
      , pb::IMessage
  {
    private static readonly pb::MessageParser<BotProfileDto> _parser = new pb::MessageParser<BotProfileDto>(() => new BotProfileDto());
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<BotProfileDto> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Position 10 in the file descriptor's message list, one after the battle result at 9, so it
      // relies on that list's order.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.MessageTypes[10]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BotProfileDto() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BotProfileDto(BotProfileDto other) : this() {
      botId_ = other.botId_;
      name_ = other.name_;
      invisible_ = other.invisible_;
      // Copies the oneof through its setters so hangarCase_ is set to match; if the source case is
      // None, both stay unset.
      switch (other.HangarCase) {
        case HangarOneofCase.ReferenceId:
          ReferenceId = other.ReferenceId;
          break;
        case HangarOneofCase.HangarJson:
          HangarJson = other.HangarJson;
          break;
      }

      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BotProfileDto Clone() {
      return new BotProfileDto(this);
    }

    /// <summary>Field number for the "bot_id" field.</summary>
    public const int BotIdFieldNumber = 1;
    private string botId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string BotId {
      get { return botId_; }
      set {
        botId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 6;
    /// <summary>
    /// Field number 6 is the highest here, so Name is written last on the wire even though it is
    /// declared second.
    /// </summary>
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Name {
      get { return name_; }
      set {
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "reference_id" field.</summary>
    public const int ReferenceIdFieldNumber = 4;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ReferenceId {
      // hangar_ is cast only when the case says it holds a reference id; otherwise "" is returned,
      // so an unset oneof and an empty reference id read the same, and only HangarCase tells them
      // apart.
      get { return hangarCase_ == HangarOneofCase.ReferenceId ? (string) hangar_ : ""; }
      set {
        // Assigning replaces whatever the slot held: setting ReferenceId after HangarJson makes
        // HangarJson read "" and HangarCase become ReferenceId.
        hangar_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        hangarCase_ = HangarOneofCase.ReferenceId;
      }
    }

    /// <summary>Field number for the "hangar_json" field.</summary>
    public const int HangarJsonFieldNumber = 5;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string HangarJson {
      // Uses the same shared slot as ReferenceId; at most one of the two getters returns the
      // stored value.
      get { return hangarCase_ == HangarOneofCase.HangarJson ? (string) hangar_ : ""; }
      set {
        hangar_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        hangarCase_ = HangarOneofCase.HangarJson;
      }
    }

    /// <summary>Field number for the "invisible" field.</summary>
    public const int InvisibleFieldNumber = 3;
    private bool invisible_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Invisible {
      get { return invisible_; }
      set {
        invisible_ = value;
      }
    }

    /// <summary>
    /// Holds the active oneof value as an object: null when the case is None, otherwise the
    /// non-null string that one of the two setters stored.
    /// </summary>
    private object hangar_;
    /// <summary>Enum of possible cases for the "hangar" oneof.</summary>
    public enum HangarOneofCase {
      None = 0,
      /// <summary>
      /// Enum values equal the field numbers 4 and 5, and GetHashCode folds them into the hash.
      /// </summary>
      ReferenceId = 4,
      HangarJson = 5,
    }
    private HangarOneofCase hangarCase_ = HangarOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public HangarOneofCase HangarCase {
      get { return hangarCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void ClearHangar() {
      hangarCase_ = HangarOneofCase.None;
      // Resetting both keeps the slot and the marker consistent; afterwards both oneof getters
      // return "".
      hangar_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as BotProfileDto);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(BotProfileDto other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (BotId != other.BotId) return false;
      if (Name != other.Name) return false;
      // Both oneof getters and HangarCase are compared: a bot with ReferenceId set to "" and one
      // with no hangar read "" from each getter, and only the case check makes them unequal.
      if (ReferenceId != other.ReferenceId) return false;
      if (HangarJson != other.HangarJson) return false;
      if (Invisible != other.Invisible) return false;
      if (HangarCase != other.HangarCase) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (BotId.Length != 0) hash ^= BotId.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (hangarCase_ == HangarOneofCase.ReferenceId) hash ^= ReferenceId.GetHashCode();
      if (hangarCase_ == HangarOneofCase.HangarJson) hash ^= HangarJson.GetHashCode();
      if (Invisible != false) hash ^= Invisible.GetHashCode();
      // The case value (0, 4 or 5) is mixed in so that a set-but-empty oneof hashes differently
      // from None, in line with Equals.
      hash ^= (int) hangarCase_;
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
      if (BotId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(BotId);
      }
      // Tag 24 is field 3 with wire type 0 (varint), (3 << 3) | 0; only true is written because
      // false is the default.
      if (Invisible != false) {
        output.WriteRawTag(24);
        output.WriteBool(Invisible);
      }
      // Only the active oneof member is written, and it is written even when its string is empty,
      // so the case survives a round trip.
      if (hangarCase_ == HangarOneofCase.ReferenceId) {
        output.WriteRawTag(34);
        output.WriteString(ReferenceId);
      }
      if (hangarCase_ == HangarOneofCase.HangarJson) {
        output.WriteRawTag(42);
        output.WriteString(HangarJson);
      }
      // Tag 50 is field 6; it is written after the oneof to keep field-number order.
      if (Name.Length != 0) {
        output.WriteRawTag(50);
        output.WriteString(Name);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must match WriteTo's bytes, though the terms are added in a different order. For example,
      // BotId "ab" costs 1 tag byte + 1 length byte + 2 = 4, and Invisible true costs 1 tag byte +
      // 1 value byte.
      int size = 0;
      if (BotId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(BotId);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (hangarCase_ == HangarOneofCase.ReferenceId) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ReferenceId);
      }
      if (hangarCase_ == HangarOneofCase.HangarJson) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(HangarJson);
      }
      if (Invisible != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(BotProfileDto other) {
      if (other == null) {
        return;
      }
      if (other.BotId.Length != 0) {
        BotId = other.BotId;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      // A false source value cannot clear a true one here, because only non-default values are
      // copied.
      if (other.Invisible != false) {
        Invisible = other.Invisible;
      }
      // A set oneof in the source replaces this instance's, even switching its case; a source with
      // None leaves it as it was.
      switch (other.HangarCase) {
        case HangarOneofCase.ReferenceId:
          ReferenceId = other.ReferenceId;
          break;
        case HangarOneofCase.HangarJson:
          HangarJson = other.HangarJson;
          break;
      }

      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // Tags 34 and 42 are read through the setters, so if both appear, whichever comes last
      // decides the oneof case and value.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are kept and written back after the known fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            BotId = input.ReadString();
            break;
          }
          case 24: {
            Invisible = input.ReadBool();
            break;
          }
          case 34: {
            ReferenceId = input.ReadString();
            break;
          }
          case 42: {
            HangarJson = input.ReadString();
            break;
          }
          case 50: {
            Name = input.ReadString();
            break;
          }
        }
      }
    }

  }

}

#endregion
