namespace FullMetalMonsters.UI
{
    /// <summary>
    /// The controlled monster's health, armor and shield bars.
    /// </summary>
    public interface IHpBarVm
    {
        string Nickname { set; }
        void SetHp(float current, float max, bool asArmor);
        void SetArmor(float current, float max);
        void SetShield(float current, float max);
        void ResetDelayed();
    }
}
