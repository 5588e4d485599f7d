/*
 * Empty marker interface that adds no members to the types implementing it.
 */
namespace FullMetalMonsters.Core
{
    public interface ITeamMember
    {
    }
}
