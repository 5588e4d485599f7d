namespace FullMetalMonsters.Ai
{
    /// <summary>
    /// A nested state machine registered as a state.
    /// </summary>
    public interface IStateMachineDefinition : IStateDefinition
    {
    }
}
