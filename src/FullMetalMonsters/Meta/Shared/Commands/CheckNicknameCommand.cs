/*
 * Only carries a nickname and an error value; Apply makes no change to the profile.
 */
namespace FullMetalMonsters.Meta.Shared.Commands
{
    class CheckNicknameCommand : BaseProfileCommand
    {
        public string Nickname;
        public Protocol.CheckNicknameResponse.Types.Error Error;
        public override void Apply(ExecutionContext context)
        {
        }
    }
}
