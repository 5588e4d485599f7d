/*
 * Finds the equipped weapon with the given uid on any dino, empties that slot and puts the weapon
 * in storage; no match throws.
 */
using System;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    public class UnequipWeaponCommand : BaseProfileCommand
    {
        public string WeaponUid;
        public override void Apply(ExecutionContext context)
        {
            foreach (var dino in PlayerProfileUtils.GetDinos(context.Profile))
            {
                for (int i = 0; i < dino.Weapons.Count; i++)
                {
                    var weapon = dino.Weapons[i];
                    if (weapon != null && weapon.Uid == WeaponUid)
                    {
                        // The slot is set to null rather than removed, so the indices of the later
                        // slots stay the same.
                        dino.Weapons[i] = null;
                        context.Profile.Storage.Weapons.Add(weapon);
                        return;
                    }
                }
            }
            throw new Exception();
        }
    }
}
