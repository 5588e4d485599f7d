/*
 * A finite state machine whose states are arbitrary objects. In registers a state and returns a
 * fluent definition that holds one enter, exit, update and catch-all callback plus one handler per
 * event type, and a later registration of the same kind replaces the earlier one. Raise runs a
 * machine-wide handler for the event's exact runtime type, then the current state's handler for
 * that type or, failing that, its catch-all. An inner Fsm can itself be a state, and its
 * definition forwards enter, exit, unhandled events and updates into it. Start must put a
 * registered state in place before Raise or DoUpdate are called, since both use its definition.
 */
using System;
using System.Collections.Generic;

namespace FullMetalMonsters.Ai
{
    class Fsm : IFsm, IFsmEventRouter, IFsmTransitor
    {
        private class StateDefinition : IStateDefinition
        {
            /// <summary>
            /// Handlers are keyed by exact event type, so a handler for a base type is not reached
            /// by a derived event.
            /// </summary>
            public readonly Dictionary<Type, Action<IFsmTransitor, object>> EventActions
                = new Dictionary<Type, Action<IFsmTransitor, object>>();

            public Action<object> EnterAction;
            public Action ExitAction;
            public Action<IFsmTransitor, object> AnyAction;
            public Action<float> UpdateAction;

            public IStateDefinition OnEnter(Action callback)
            {
                // Wraps the argument-free callback so EnterAction always takes the value passed as
                // Switch's additionalArg.
                return OnEnter(_ => callback());
            }

            public IStateDefinition OnEnter(Action<object> callback)
            {
                EnterAction = callback;
                return this;
            }

            public IStateDefinition OnExit(Action callback)
            {
                ExitAction = callback;
                return this;
            }

            public IStateDefinition On<TEvent>(Action<TEvent> callback)
            {
                return On<TEvent>((tr, ev) => callback(ev));
            }

            public IStateDefinition On<TEvent>(Action<IFsmTransitor, TEvent> callback)
            {
                var key = typeof(TEvent);
                // The cast succeeds because Raise looks this entry up by the event's exact runtime
                // type.
                var value = new Action<IFsmTransitor, object>((transition, ev) => callback(transition, (TEvent) ev));
                // A second handler for the same event type replaces the first.
                if (EventActions.ContainsKey(key))
                {
                    EventActions[key] = value;
                }
                else
                {
                    EventActions.Add(key, value);
                }

                return this;
            }

            public IStateDefinition OnAny(Action<object> callback)
            {
                return OnAny((tr, o) => callback(o));
            }

            public IStateDefinition OnAny(Action<IFsmTransitor, object> callback)
            {
                AnyAction = callback;
                return this;
            }

            public IStateDefinition OnUpdate(Action callback)
            {
                return OnUpdate(_ => callback());
            }

            public IStateDefinition OnUpdate(Action<float> callback)
            {
                UpdateAction = callback;
                return this;
            }
        }

        /// <summary>
        /// Wraps an inner Fsm as a state of this one. Entering switches the inner machine to the
        /// state remembered at the last exit (null before any exit), passing the enter argument on.
        /// Exiting remembers the inner state and switches the inner machine to null, which runs the
        /// inner state's exit action. Events this state does not handle itself and all updates are
        /// forwarded to the inner machine.
        /// </summary>
        private class StateMachineDefinition : StateDefinition, IStateMachineDefinition
        {
            private readonly Fsm _fsm;
            private object _resetState;

            public StateMachineDefinition(Fsm fsm)
            {
                _fsm = fsm;
                OnEnter(o => {
                        _fsm.Switch(_resetState, o);
                    })
                    .OnExit(() => {
                        // Read before the switch to null below, otherwise the remembered state
                        // would always be null.
                        _resetState = _fsm._currentState;
                        _fsm.Switch(null, null);
                    })
                    .OnAny(_fsm.Raise)
                    .OnUpdate(_fsm.DoUpdate);
            }

            /// <summary>
            /// Replaces the exit action so the inner machine resumes from the state it was started
            /// with instead of where it was left.
            /// </summary>
            public IStateMachineDefinition ResetOnEnter()
            {
                OnExit(() => {
                    _resetState = _fsm._initialState;
                    _fsm.Switch(null, null);
                });
                return this;
            }
        }

        /// <summary>
        /// Keys are compared with the state objects' own equality, so equal values share one
        /// definition.
        /// </summary>
        private readonly Dictionary<object, StateDefinition> _registeredStates = new Dictionary<object, StateDefinition>();
        private readonly Dictionary<Type, Action<IFsmTransitor, object>> _eventActions = new Dictionary<Type, Action<IFsmTransitor, object>>();
        private object _initialState;
        private object _currentState;
        private StateDefinition _currentDefinition;

        public void Raise(object eventInstance)
        {
            var evType = eventInstance.GetType();
            // The machine-wide handler runs first and does not prevent the state's own handling.
            _eventActions.TryGetValue(evType, out var ev);
            ev?.Invoke(this, eventInstance);
            // A state handler for this type takes precedence; the catch-all only runs when there
            // is none, so an inner machine sees only events its parent state did not handle.
            if (_currentDefinition.EventActions.TryGetValue(evType, out ev))
            {
                ev?.Invoke(this, eventInstance);
            }
            else
            {
                _currentDefinition.AnyAction?.Invoke(this, eventInstance);
            }
        }

        public object State => _currentState;

        public IStateDefinition In(object state)
        {
            if (!_registeredStates.TryGetValue(state, out var definition))
            {
                _registeredStates.Add(state, definition = new StateDefinition());
            }
            return definition;
        }

        public IStateMachineDefinition In(IFsm innerFsm)
        {
            if (!_registeredStates.TryGetValue(innerFsm, out var definition))
            {
                // The cast requires innerFsm to be an Fsm; any other IFsm implementation throws
                // InvalidCastException.
                _registeredStates.Add(innerFsm, definition = new StateMachineDefinition((Fsm)innerFsm));
            }

            return (IStateMachineDefinition) definition;
        }

        public void Start(object state)
        {
            // The initial state is kept so ResetOnEnter can return an inner machine to it.
            Switch(_initialState = state);
        }

        /// <summary>
        /// Runs the current state's exit action without clearing the current state, so a later
        /// Switch to that same state is ignored by the check in Switch.
        /// </summary>
        public void Stop()
        {
            if (_currentState != null)
            {
                _registeredStates.TryGetValue(_currentState, out _currentDefinition);
            }
            else
            {
                _currentDefinition = null;
            }

            _currentDefinition?.ExitAction?.Invoke();
        }

        public void DoUpdate(float deltaTime)
        {
            _currentDefinition.UpdateAction?.Invoke(deltaTime);
        }

        public IFsm On<TEvent>(Action<TEvent> callback)
        {
            return On<TEvent>((tr, ev) => callback(ev));
        }
        
        public IFsm On<TEvent>(Action<IFsmTransitor, TEvent> callback)
        {
            var key = typeof(TEvent);
            var value = new Action<IFsmTransitor, object>((transition, ev) => callback(transition, (TEvent) ev));
            if (_eventActions.ContainsKey(key))
            {
                _eventActions[key] = value;
            }
            else
            {
                _eventActions.Add(key, value);
            }

            return this;
        }

        public void Switch(object newState)
        {
            Switch(newState, null);
        }

        public virtual void Switch(object newState, object additionalArg)
        {
            // Both operands are typed object, so this is reference equality: switching to the same
            // instance does nothing, while a separately boxed equal value counts as a new state.
            if (_currentState == newState)
            {
                return;
            }

            // The new state is stored before the old exit action runs, so that action already sees
            // State as the new value.
            _currentState = newState;

            _currentDefinition?.ExitAction?.Invoke();

            if (_currentState != null)
            {
                // An unregistered state leaves the definition null, so the machine sits in that
                // state with no callbacks until switched again.
                _registeredStates.TryGetValue(_currentState, out _currentDefinition);
            }
            else
            {
                _currentDefinition = null;
            }

            _currentDefinition?.EnterAction?.Invoke(additionalArg);
        }
    }
}
