using UnityEngine;

namespace FullMetalMonsters.UI
{
    /// <summary>
    /// The marker over another player. Percentages run 0 to 1; a negative one hides its bar.
    /// </summary>
    public interface IMarkerVM
    {
        string Nickname { set; }
        bool IsTarget { get; set; }
        float LockProgress { set; }
        MarkerType MarkerType { set; }
        void SetPosition(Vector3 position, float height);
        void SetDistance(float dist);
        void SetHp(float percentage, bool asArmor);
        void SetArmor(float percentage);
        void SetShield(float percentage);
        void SetStatusEffects(bool isStunned);
        void Reset();
        void ResetDelayed();
    }
}
