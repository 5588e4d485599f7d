/*
 * Serializable tutorial step config whose CreateStep builds a BuyWeaponContextTutorialStep through
 * the Zenject container, so its dependencies get injected.
 */
using System;
using FullMetalMonsters.Meta;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    public class BuyWeaponTutorialConfig : TutorialStepConfig
    {
        public override TutorialStep CreateStep(DiContainer container)
        {
            return container.Instantiate<BuyWeaponContextTutorialStep>();
        }
    }
}
