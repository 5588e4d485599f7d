using System.Collections.Generic;
using RSG;

namespace FullMetalMonsters.Popups
{
    /// <summary>
    /// A popup with a title, shown with labels per button and resolving to a PopupButton.
    /// </summary>
    public interface IGeneralPopup
    {
        string Title { get; set; }
        IPromise<PopupButton> Show(Dictionary<PopupButton, string> buttons);
    }
}
