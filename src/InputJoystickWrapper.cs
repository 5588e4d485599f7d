/*
 * Presents several joysticks as one by summing each axis over the held source list, with no
 * clamping: sources at 0.8 and 0.6 give 1.4, and an empty list gives 0.
 */
using System.Collections.Generic;
using FullMetalMonsters.UI;

public class InputJoystickWrapper : IJoystick2Axis
{
    readonly List<IJoystick2Axis> _sources;
    public InputJoystickWrapper(List<IJoystick2Axis> sources)
    {
        _sources = sources;
    }


    public float XAxis
    {
        get
        {
            float result = 0;
            foreach (IJoystick2Axis s in _sources)
            {
                result += s.XAxis;
            }
            return result;
        }
    }

    public float YAxis
    {
        get
        {
            float result = 0;
            foreach (IJoystick2Axis s in _sources)
            {
                result += s.YAxis;
            }
            return result;
        }
    }
}
