/*
 * A pilot view that can be set to a named pose.
 */
namespace FullMetalMonsters.Pilot
{
    public interface IPilotView
    {
        void SetPose(string pose);
    }
}
