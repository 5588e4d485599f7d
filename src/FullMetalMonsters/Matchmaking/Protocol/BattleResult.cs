/*
 * Protobuf enum of battle outcomes with values 0 to 3; OriginalName keeps the proto names,
 * including LOOSE.
 */
using pbr = global::Google.Protobuf.Reflection;

namespace FullMetalMonsters.Matchmaking.Protocol {

  public enum BattleResult {
    [pbr::OriginalName("NONE")] None = 0,
    [pbr::OriginalName("WIN")] Win = 1,
    [pbr::OriginalName("LOOSE")] Loose = 2,
    [pbr::OriginalName("DRAWN")] Drawn = 3,
  }

}
