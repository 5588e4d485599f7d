/*
 * Either builds a random profile or applies a given one, depending on whether JsonProfile is
 * empty. With no JSON it clears stored dinos, weapons and the hangar, then fills the hangar with
 * one random dino per pilot, each weapon slot holding a random weapon of that slot's type.
 */
using FullMetalMonsters.Configs;
using Newtonsoft.Json;
using System.Linq;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    class CheatRandomizeProfile: BaseProfileCommand
    {
        public string JsonProfile;
        public override void Apply(ExecutionContext context)
        {
            if(JsonProfile == null || JsonProfile == "")
            {
                var profile = context.Profile;
                profile.Storage.Dinos.Clear();
                profile.Storage.Weapons.Clear();
                profile.Hangar.Clear();
                var dinos = context.Config.GetAll<DinoConfigData>();
                var weapons = context.Config.GetAll<WeaponConfigData>();
                for (var i = 0; i < PlayerProfileUtils.GetPilotsCount(profile); i++)
                {
                    var dino = (DinoInstance)dinos.Random().CreateInstance();
                    for (var a = 0; a < dino.GetData().WeaponSlots.Count; a++)
                    {
                        var slot = dino.GetData().WeaponSlots[a];
                        dino.Weapons[a] = (WeaponInstance)weapons.Where(u => u.SlotType == slot).Random().CreateInstance();
                    }
                    profile.Hangar.Add(dino);
                }
                // The result is written back into JsonProfile without calling UpdateProfile. A
                // later call that carries this JSON passes it to the provider instead.
                JsonProfile = JsonConvert.SerializeObject(profile);
                return;
            }            
            context.ProfileProvider.UpdateProfile(JsonProfile);
        }
    }
}
