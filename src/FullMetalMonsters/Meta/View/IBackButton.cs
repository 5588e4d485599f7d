/*
 * Sets whether the back button is enabled, its label, its click action and whether the battlegroup
 * is visible.
 */
using System;

namespace FullMetalMonsters.Meta.View
{
    public interface IBackButton
    {
        void SetupBackButton(bool isEnable, string label, Action onButtonClick, bool isBattlegroupVisible);
    }
}
