/*
 * Declares the two tutorial step kinds and the contract a step exposes: Init with a config and
 * HUD, readiness predicates, Start, Update, Stop or SkipStep, and completion through OnComplete.
 */
using System;
using FullMetalMonsters.Configs;

namespace FullMetalMonsters.Configs
{
    public enum TutorialStepType { Context, StepByStep }
}

namespace FullMetalMonsters.Meta
{
    public interface ITutorialStep
    {
        event Action OnComplete;
        void Init(TutorialStepConfig config, TutorialHUD hud);
        TutorialStepConfig Config { get; }
        bool IsPreconditionReady();
        bool IsCompleteConditionReady();
        bool IsCompleted { get; }
        void Start();
        void Stop();
        void SkipStep();
        void Update(float delta);
    }
}
