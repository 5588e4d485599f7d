using System;

namespace FullMetalMonsters.Ai
{
    /// <summary>
    /// A state machine driven from outside that reports every switch.
    /// </summary>
    public interface IStateSwitchFsm : IFsm, IFsmTransitor
    {
        void Start(object state);
        void DoUpdate(float deltaTime);
        void OnStateSwitched(Action<object, object> call);
    }
}
