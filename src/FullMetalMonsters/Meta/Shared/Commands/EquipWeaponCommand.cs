/*
 * Moves a weapon from storage into a numbered slot of a dino and returns any weapon already there
 * to storage; both objects are looked up by uid in the profile.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    public class EquipWeaponCommand : BaseProfileCommand
    {
        public string HostUid;
        public int SlotIndex;
        public string ItemUid;
        public override void Apply(ExecutionContext context)
        {
            var dino = PlayerProfileUtils.GetDinoByUid(context.Profile, HostUid);
            var weapon = PlayerProfileUtils.GetWeaponByUid(context.Profile, ItemUid);
            // The slot type in the dino's data must equal the weapon's slot type; otherwise the
            // exception is thrown before the profile changes.
            if(dino.GetData().WeaponSlots[SlotIndex] != weapon.GetData().SlotType)
            {
                throw new Exception("Slot mismatch");
            }
            var oldWeapon = dino.Weapons[SlotIndex];
            dino.Weapons[SlotIndex] = null;
            if(oldWeapon != null)
            {
                context.Profile.Storage.Weapons.Add(oldWeapon);
            }
            context.Profile.Storage.Weapons.Remove(weapon);
            dino.Weapons[SlotIndex] = weapon;
        }
    }
}
