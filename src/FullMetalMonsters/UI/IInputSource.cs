using System.Collections.Generic;
using FullMetalMonsters.Core;
using UnityEngine;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// A player's controls as read each tick: the touch screen, the keyboard, or a bot.
    /// </summary>
    public interface IInputSource
    {
        Vector3 MoveDirection { get; }
        Quaternion ViewDirection { get; }
        InputData.ButtonsEnum Buttons { get; }
        List<AbilityInputData> AbilitiesData { get; }
        void SetRotation(Quaternion q);
        void ClearButtons();
    }
}
