/*
 * Fsm that passes the old and new state to one registered callback before each switch request is
 * carried out.
 */
using System;

namespace FullMetalMonsters.Ai
{
    class StateSwitchNotificationsFsm : Fsm, IStateSwitchFsm
    {
        private Action<object, object> _call;

        public void OnStateSwitched(Action<object, object> call)
        {
            _call = call;
        }

        public override void Switch(object newState, object additionalArg)
        {
            // Fires even when base.Switch then ignores the request.
            _call?.Invoke(State, newState);
            base.Switch(newState, additionalArg);
        }
    }
}
