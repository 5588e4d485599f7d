using RSG;

namespace FullMetalMonsters.Popups
{
    public interface IYouDeadPopup
    {
        /// <summary>
        /// Counts down time seconds and resolves when the popup hides.
        /// </summary>
        IPromise Show(float time);
    }
}
