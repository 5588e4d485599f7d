using System;

namespace FullMetalMonsters.Ai
{
    /// <summary>
    /// Fluent registration of one state's handlers; each call returns the same definition.
    /// </summary>
    public interface IStateDefinition
    {
        IStateDefinition OnEnter(Action callback);
        IStateDefinition OnEnter(Action<object> callback);
        IStateDefinition OnExit(Action callback);
        IStateDefinition On<TEvent>(Action<IFsmTransitor, TEvent> callback);
        IStateDefinition OnAny(Action<object> callback);
        IStateDefinition OnUpdate(Action callback);
        IStateDefinition OnUpdate(Action<float> callback);
    }
}
