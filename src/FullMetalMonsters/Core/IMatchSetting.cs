/*
 * Player-adjustable match options (autofire, jump, camera sensitivity, joystick, low-FPS mode,
 * sound and music volume, flight control) with an event raised when they change.
 */
using System;
using FullMetalMonsters.Meta.View;

namespace FullMetalMonsters.Core
{
    public interface IMatchSetting
    {
        event Action OnMatchSettingsChange;
        AutofireState Autofire { get; set; }
        bool StableJump { get; set; }
        float CameraSensitivity { get; set; }
        /// <summary>
        /// IsStrafeEnabled has only a getter through this interface, unlike the other options.
        /// </summary>
        bool IsStrafeEnabled { get; }
        bool IsDynamicMoveJoystick { get; set; }
        bool IsLowFps { get; set; }
        float SoundVolume { get; set; }
        float MusicVolume { get; set; }
        bool FlyByOneButton { get; set; }
    }
}
