using System;
using System.Collections.Generic;
using FullMetalMonsters.Meta.Shared;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// The panel where the player picks the monster to spawn and goes to battle.
    /// </summary>
    public interface ISpawnPanelView
    {
        ObservableList<DinoBattleCardViewModel> DinoCards { get; }
        byte SelectedSlot { get; }
        int PilotsCount { get; set; }
        bool ShowPilotPopup { set; }
        bool NeedChangeSlot { set; }
        bool AutospwnTimerVisible { set; }
        string TimeToAutospawn { set; }
        bool IsButtonSpawnVisible { set; }
        event Action<byte> OnSlotClicked;
        event Action OnGoToBattleClicked;
        void SetupSlots(List<DinoInstance> config, List<byte> deadSlots);
        void UnlockSlots();
    }
}
