/*
 * Defines a protobuf message that carries one battle's outcome: an id, the winning team, map and
 * mode strings, and repeated lists of per-player results and bot profiles. Data arrives through
 * the setters and the Results/Bots lists, through MergeFrom(CodedInputStream) when Parser reads
 * bytes, or by Clone/MergeFrom from another instance. WriteTo and CalculateSize turn it back into
 * bytes using the same tags. String fields follow proto3 rules: an empty string is the default, is
 * never written, and never overwrites a set value during a merge. Tags the reader does not
 * recognise are kept in _unknownFields and written back out, so a round trip preserves them.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace FullMetalMonsters.Matchmaking.Protocol {

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public sealed class BattleResultDto : pb::IMessage<BattleResultDto>
      , pb::IMessage
  {
    /// <summary>
    /// Shared parser whose factory gives each parse a fresh empty instance, which
    /// MergeFrom(CodedInputStream) then fills.
    /// </summary>
    private static readonly pb::MessageParser<BattleResultDto> _parser = new pb::MessageParser<BattleResultDto>(() => new BattleResultDto());
    /// <summary>
    /// Stays null until an unrecognised tag is read or merged in; every use checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<BattleResultDto> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Picks this message's descriptor by position 9 in the file descriptor's message list, so it
      // relies on that list's order.
      get { return global::FullMetalMonsters.Matchmaking.Protocol.MatchmakingReflection.Descriptor.MessageTypes[9]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BattleResultDto() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BattleResultDto(BattleResultDto other) : this() {
      battleId_ = other.battleId_;
      // Clone gives the copy its own lists, so adding to or removing from one instance's Results
      // or Bots leaves the other's untouched; the strings can be shared because they are
      // immutable.
      results_ = other.results_.Clone();
      winTeam_ = other.winTeam_;
      mapName_ = other.mapName_;
      battleMode_ = other.battleMode_;
      bots_ = other.bots_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public BattleResultDto Clone() {
      return new BattleResultDto(this);
    }

    /// <summary>Field number for the "battle_id" field.</summary>
    public const int BattleIdFieldNumber = 1;
    private string battleId_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string BattleId {
      get { return battleId_; }
      set {
        // CheckNotNull throws ArgumentNullException on null, so the field is always a string and
        // the Length checks elsewhere never meet null; assign "" to clear it.
        battleId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "results" field.</summary>
    public const int ResultsFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 with wire type 2 (length-delimited), (2 &lt;&lt; 3) | 2; each list element
    /// is written as that tag, a length, then the nested message.
    /// </summary>
    private static readonly pb::FieldCodec<global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto> _repeated_results_codec
        = pb::FieldCodec.ForMessage(18, global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto.Parser);
    /// <summary>
    /// Read-only reference: callers change the contents through Results but cannot replace the
    /// list, so writing and merging always work on this instance.
    /// </summary>
    private readonly pbc::RepeatedField<global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto> results_ = new pbc::RepeatedField<global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::FullMetalMonsters.Matchmaking.Protocol.PlayerResultDto> Results {
      get { return results_; }
    }

    /// <summary>Field number for the "win_team" field.</summary>
    public const int WinTeamFieldNumber = 3;
    private string winTeam_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string WinTeam {
      get { return winTeam_; }
      set {
        winTeam_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "map_name" field.</summary>
    public const int MapNameFieldNumber = 4;
    private string mapName_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string MapName {
      get { return mapName_; }
      set {
        mapName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "battle_mode" field.</summary>
    public const int BattleModeFieldNumber = 5;
    private string battleMode_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string BattleMode {
      get { return battleMode_; }
      set {
        battleMode_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "bots" field.</summary>
    public const int BotsFieldNumber = 6;
    /// <summary>
    /// Tag 50 is field 6 with wire type 2: (6 &lt;&lt; 3) | 2.
    /// </summary>
    private static readonly pb::FieldCodec<global::FullMetalMonsters.Matchmaking.Protocol.BotProfileDto> _repeated_bots_codec
        = pb::FieldCodec.ForMessage(50, global::FullMetalMonsters.Matchmaking.Protocol.BotProfileDto.Parser);
    private readonly pbc::RepeatedField<global::FullMetalMonsters.Matchmaking.Protocol.BotProfileDto> bots_ = new pbc::RepeatedField<global::FullMetalMonsters.Matchmaking.Protocol.BotProfileDto>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<global::FullMetalMonsters.Matchmaking.Protocol.BotProfileDto> Bots {
      get { return bots_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as BattleResultDto);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(BattleResultDto other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares field by field; the repeated lists compare element by element in order. Unknown
      // fields count too, so two instances that differ only in an unrecognised tag are not equal.
      if (BattleId != other.BattleId) return false;
      if(!results_.Equals(other.results_)) return false;
      if (WinTeam != other.WinTeam) return false;
      if (MapName != other.MapName) return false;
      if (BattleMode != other.BattleMode) return false;
      if(!bots_.Equals(other.bots_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Fields are combined by XOR; empty strings are skipped, which keeps the hash equal for
      // instances that Equals treats as equal.
      int hash = 1;
      if (BattleId.Length != 0) hash ^= BattleId.GetHashCode();
      hash ^= results_.GetHashCode();
      if (WinTeam.Length != 0) hash ^= WinTeam.GetHashCode();
      if (MapName.Length != 0) hash ^= MapName.GetHashCode();
      if (BattleMode.Length != 0) hash ^= BattleMode.GetHashCode();
      hash ^= bots_.GetHashCode();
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
      // Fields go out in field-number order, each string only when non-empty; tag 10 is field 1
      // with wire type 2, (1 << 3) | 2, and 26, 34 and 42 follow for fields 3 to 5.
      if (BattleId.Length != 0) {
        output.WriteRawTag(10);
        output.WriteString(BattleId);
      }
      // An empty list writes nothing; otherwise each element is emitted with its own tag 18.
      results_.WriteTo(output, _repeated_results_codec);
      if (WinTeam.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(WinTeam);
      }
      if (MapName.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(MapName);
      }
      if (BattleMode.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(BattleMode);
      }
      bots_.WriteTo(output, _repeated_bots_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Must agree byte for byte with WriteTo. Each string costs 1 tag byte plus its length prefix
      // and UTF-8 bytes; for example, BattleId "abc" adds 1 + (1 + 3) = 5.
      int size = 0;
      if (BattleId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(BattleId);
      }
      size += results_.CalculateSize(_repeated_results_codec);
      if (WinTeam.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(WinTeam);
      }
      if (MapName.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MapName);
      }
      if (BattleMode.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(BattleMode);
      }
      size += bots_.CalculateSize(_repeated_bots_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(BattleResultDto other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-empty strings overwrite, so merging a source whose WinTeam is "" keeps this
      // instance's value.
      if (other.BattleId.Length != 0) {
        BattleId = other.BattleId;
      }
      // Repeated fields append instead of replacing: merging two results with 2 players each
      // leaves 4 entries here.
      results_.Add(other.results_);
      if (other.WinTeam.Length != 0) {
        WinTeam = other.WinTeam;
      }
      if (other.MapName.Length != 0) {
        MapName = other.MapName;
      }
      if (other.BattleMode.Length != 0) {
        BattleMode = other.BattleMode;
      }
      bots_.Add(other.bots_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, ending the loop; a string tag that appears
      // twice is overwritten, so the last value read wins.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Unrecognised tags are stored, not dropped, and WriteTo writes them again after the
            // known fields.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 10: {
            BattleId = input.ReadString();
            break;
          }
          case 18: {
            // Each occurrence of tag 18 appends, so results split across several places in the
            // input accumulate.
            results_.AddEntriesFrom(input, _repeated_results_codec);
            break;
          }
          case 26: {
            WinTeam = input.ReadString();
            break;
          }
          case 34: {
            MapName = input.ReadString();
            break;
          }
          case 42: {
            BattleMode = input.ReadString();
            break;
          }
          case 50: {
            bots_.AddEntriesFrom(input, _repeated_bots_codec);
            break;
          }
        }
      }
    }

  }

}

#endregion
