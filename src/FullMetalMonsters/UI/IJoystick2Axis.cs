/*
 * A two-axis stick read as separate X and Y floats.
 */
namespace FullMetalMonsters.UI
{
    public interface IJoystick2Axis
    {
        float XAxis { get; }
        float YAxis { get; }
    }
}
