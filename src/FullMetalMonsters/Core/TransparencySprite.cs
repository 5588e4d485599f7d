/*
 * On construction, loads a sprite from Resources at the path in the PathToTransparencySprite
 * config value.
 */
using FullMetalMonsters.Configs;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Core
{
    public sealed class TransparencySprite
    {
        private static Sprite _sprite;
        /// <summary>
        /// This stays null until an instance is constructed, and each later construction reloads
        /// and overwrites it.
        /// </summary>
        public static Sprite Sprite => _sprite;

        [Inject]
        public TransparencySprite(ConfigService configService)
        {
            _sprite = Resources.Load<Sprite>(configService.Get<DesignVariableConfigData>("PathToTransparencySprite").Value);
        }
    }
}
