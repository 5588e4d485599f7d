using FullMetalMonsters.Ai;
using FullMetalMonsters.Configs;
using FullMetalMonsters.UI;
using UnityEngine;

namespace FullMetalMonsters.Meta
{
    /// <summary>
    /// Base for steps that can finish on their own: if the completion condition already holds when
    /// started, Run resolves the step without calling OnStart, so its states are never built.
    /// </summary>
    public abstract class ContextTutorialStep : TutorialStep
    {
        protected ContextTutorialStep(TutorialStepConfig config) : base(config)
        {
        }
    }

    /// <summary>
    /// Completes by itself one second after start; there is no user action to wait for.
    /// </summary>
    public class AcceptPermissionsTutorialStep : TutorialStep
    {
        private GameObject _window;
        private readonly CoroutineRunner _runner;

        public AcceptPermissionsTutorialStep(TutorialStepConfig config, CoroutineRunner runner) : base(config)
        {
            _runner = runner;
        }

        protected override void OnStart()
        {
            _runner.Start(AutoAccept());
        }

        private System.Collections.IEnumerator AutoAccept()
        {
            yield return new WaitForSeconds(1);
            Finish(true);
        }


        protected override void OnStop(bool completed)
        {
            if(_window != null)
                Object.Destroy(_window);
        }
    }
}
