using FullMetalMonsters.Ai;
using FullMetalMonsters.Configs;
using FullMetalMonsters.UI;
using UnityEngine;

namespace FullMetalMonsters.Meta
{
    /// <summary>
    /// Base for steps that can finish on their own: if the completion condition already holds when
    /// started, the step is skipped and never builds its state machine.
    /// </summary>
    public abstract class ContextTutorialStep : TutorialStep
    {
        public override void Start()
        {
            if (IsCompleteConditionReady())
            {
                // Returning here leaves _stateFsm unset, so callers that update it must tolerate
                // null.
                SkipStep();
                return;
            }
            
            _stateFsm = new StateSwitchNotificationsFsm();
            
            // Runs only when the step was not skipped; subclasses build their states here.
            OnStart();
        }
    }

    /// <summary>
    /// Completes by itself one second after start; there is no user action to wait for.
    /// </summary>
    public class AcceptPermissionsTutorialStep : TutorialStep
    {
        private GameObject _window;

        public override bool IsPreconditionReady()
        {
            return true;
        }

        /// <summary>
        /// Empty on purpose: skipping does nothing, and completion comes only from the timer.
        /// </summary>
        public override void SkipStep()
        {
        }

        protected override void OnStart()
        {
            CoroutineRunner.Start(AutoAccept());
        }

        private System.Collections.IEnumerator AutoAccept()
        {
            yield return new WaitForSeconds(1);
            InvokeCompleteEvent();
        }


        public override void Stop()
        {
            if(_window != null)
                Object.Destroy(_window);
        }
    }
}
