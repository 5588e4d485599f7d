using UnityEngine;

// Colors config

namespace FullMetalMonsters
{
    /// <summary>
    /// Assets made from this menu entry are found by Load only inside a Configs resources folder.
    /// </summary>
    [CreateAssetMenu(menuName = "FMM/ColorsConfig", fileName = "ColorsConfig")]
    public class ColorsConfig : ConfigScriptableObject<ColorsConfig>
    {
        // Team ally color
        public Color AlliesColor;

        // Team enemy color
        public Color EnemiesColor;

        // Team color by default
        public Color DefaultTeamColor = new Color(0.51f, 0.51f, 0.51f, 1);
    }
}
