/*
 * Empty marker type: its type alone serves as the event identity.
 */
namespace FullMetalMonsters.Core
{
    public class HangarBackProcessEvent {}
}
