/*
 * Protobuf error codes. Values jump from 8 to 90 and then to 100, so they cannot be used as
 * contiguous indexes; Ok is zero, which is the protobuf default.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace FullMetalMonsters.Meta.Protocol {

  public enum ErrorCode {
    [pbr::OriginalName("OK")] Ok = 0,
    [pbr::OriginalName("UNKNOWN")] Unknown = 1,
    [pbr::OriginalName("ILLEGAL_ARGUMENT")] IllegalArgument = 2,
    [pbr::OriginalName("DUPLICATE_NAME")] DuplicateName = 3,
    [pbr::OriginalName("BAD_NAME")] BadName = 4,
    [pbr::OriginalName("RESTRICTED")] Restricted = 5,
    [pbr::OriginalName("NOT_FOUND")] NotFound = 6,
    [pbr::OriginalName("NO_MONEY")] NoMoney = 7,
    [pbr::OriginalName("NO_SUCH_SLOT")] NoSuchSlot = 8,
    [pbr::OriginalName("IAP_ALREADY_PROCESSED")] IapAlreadyProcessed = 90,
    [pbr::OriginalName("SERVICE_RESTARTING")] ServiceRestarting = 100,
    [pbr::OriginalName("SERVICE_UNAVAILABLE")] ServiceUnavailable = 101,
  }

}
