/*
 * Serializable tutorial step config whose CreateStep builds a PlayMatchTutorialStep through the
 * Zenject container, so the step's dependencies get injected.
 */
using System;
using FullMetalMonsters.Meta;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Configs
{
    [Serializable]
    public class PlayMatchTutorialConfig : TutorialStepConfig
    {
        public override TutorialStep CreateStep(DiContainer container)
        {
            return container.Instantiate<PlayMatchTutorialStep>();
        }
    }
}
