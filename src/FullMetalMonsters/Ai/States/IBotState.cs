namespace FullMetalMonsters.Ai.States
{
    /// <summary>
    /// One bot behaviour: entered and left by the bot's state machine, updated each tick, then
    /// sampled as the bot's input for that tick.
    /// </summary>
    interface IBotState
    {
        void Enter();
        void Exit();
        void DoUpdate(float deltaTime, IFsmEventRouter eventRouter);
        void CreateSample();
    }
}
