/*
 * Sets the profile nickname, first reporting the old and new names to analytics when an analytics
 * provider resolves.
 */
using FullMetalMonsters.Core;

namespace FullMetalMonsters.Meta.Shared.Commands
{
    internal class ChangeNicknameCommand : BaseProfileCommand
    {
        public string Nickname;
        public override void Apply(ExecutionContext context)
        { 
            Utils.TryToResolve<AnalyticsDataProvider>()?.OnNicknameChanged(context.Profile.Nickname, Nickname);
            context.Profile.Nickname = Nickname;
        }
    }
}
