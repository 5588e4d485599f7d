/*
 * Base contract for ability state snapshots: comparison, copying, full and diff serialization
 * through IBitPacker, and a type id taken from AbilitiesMask. Setup from AbilityConfigData does
 * nothing unless a subclass overrides Init.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
  public abstract class AbilityState
  {
    /// <summary>
    /// Stored in a byte; FlightAbilityInputData reports Flight from this enum.
    /// </summary>
    public enum AbilitiesMask : byte
    {
      None = 0,
      Jump = 1,
      Sprint = 2,
      Armor = Jump | Sprint,
      Regen = 4,
      Dash = 8,
      Flight = 16,
      Swap = 32,
      Shield = 64,
      AoEStatusEffect = 128
    }

    public abstract bool IsEqual(AbilityState other);
    public abstract void CopyFrom(AbilityState other);

    public abstract void Serialize(IBitPacker str);
    public abstract void Deserialize(IBitPacker str);

    public abstract void SerializeDiff(IBitPacker str, AbilityState diff);
    public abstract void DeserializeDiff(IBitPacker str, AbilityState diff);

    public abstract AbilitiesMask GetTypeId();

    public virtual void Init(AbilityConfigData abilityConfigData)
    {
    }
  }
}
