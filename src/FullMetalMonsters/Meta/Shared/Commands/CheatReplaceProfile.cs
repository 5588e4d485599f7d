/*
 * Passes JsonProfile, exactly as received, to the profile provider's UpdateProfile; the text is
 * not checked here.
 */
namespace FullMetalMonsters.Meta.Shared.Commands
{
    class CheatReplaceProfile : BaseProfileCommand
    {
        public string JsonProfile;
        public override void Apply(ExecutionContext context)
        {
            context.ProfileProvider.UpdateProfile(JsonProfile);
        }
    }
}
