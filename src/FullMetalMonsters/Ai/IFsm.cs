namespace FullMetalMonsters.Ai
{
    /// <summary>
    /// A state machine that states are registered in; events raised on it reach the current state.
    /// </summary>
    public interface IFsm : IFsmEventRouter
    {
        IStateDefinition In(object state);
    }
}
