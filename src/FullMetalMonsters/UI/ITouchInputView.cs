using System.Collections.Generic;
using FullMetalMonsters.Core;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// The touch HUD's controls: joysticks, pressed buttons and ability data.
    /// </summary>
    public interface ITouchInputView
    {
        IJoystick2Axis Move { get; }
        IJoystick2Axis View { get; }
        InputData.ButtonsEnum Buttons { get; set; }
        List<AbilityInputData> AbilitiesData { get; }
        bool IsTargetLocked { set; }
    }
}
