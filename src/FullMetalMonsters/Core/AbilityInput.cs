/*
 * Defines per-ability input payloads that travel through an IBitPacker. The abstract base sets the
 * contract for full and diff serialization, copying and the ability mask bit. The flight variant
 * carries one direction value packed into two bits. Callers read or assign Input, write it with
 * Ser or SerDiff, and rebuild it with Deser or DeserDiff.
 */
using System;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Core
{
  [Serializable]
  public abstract class AbilityInputData
  {
    public abstract AbilityInput Input { get; set; }
    public abstract InputData.ButtonsEnum ControlButton { get; set; }

    public abstract void Ser(IBitPacker str);
    public abstract void Deser(IBitPacker str);

    public abstract void SerDiff(IBitPacker str, AbilityInputData serDiff);
    public abstract void DeserDiff(IBitPacker str, AbilityInputData serDiff);

    public abstract AbilityState.AbilitiesMask GetAbilityMask();
    public abstract void CopyFrom(AbilityInputData other);
  }

  [Serializable]
  public class FlightAbilityInputData : AbilityInputData
  {
    FlightAbilityInput _input;
    public override AbilityInput Input
    {
      get => _input;
      // The cast throws InvalidCastException for any AbilityInput that is not a
      // FlightAbilityInput.
      set => _input = (FlightAbilityInput) value;
    }

    public override InputData.ButtonsEnum ControlButton { get; set; }

    /// <summary>
    /// Only two bits are written, so only Direction values 0 to 3 fit.
    /// </summary>
    public override void Ser(IBitPacker str) { str.WriteByte((byte) _input.Value, 2); }

    public override void Deser(IBitPacker str)
    {
      Input = new FlightAbilityInput() {Value = (FlightAbilityInput.Direction) str.ReadByte(2)};
    }

    /// <summary>
    /// The baseline is ignored; the diff form writes the same two bits as Ser.
    /// </summary>
    public override void SerDiff(IBitPacker str, AbilityInputData serDiff) { str.WriteByte((byte) _input.Value, 2); }

    public override void DeserDiff(IBitPacker str, AbilityInputData serDiff)
    {
      Input = new FlightAbilityInput() {Value = (FlightAbilityInput.Direction) str.ReadByte(2)};
    }

    /// <summary>
    /// Writes into the existing object, creating one first when no input has been assigned yet.
    /// </summary>
    public override void CopyFrom(AbilityInputData other)
    {
      if (_input == null) _input = new FlightAbilityInput();
      _input.Value = ((FlightAbilityInput) other.Input).Value;
    }

    public override AbilityState.AbilitiesMask GetAbilityMask() { return AbilityState.AbilitiesMask.Flight; }
  }
}
