/*
 * Holds which of four game states is current; constructing it calls Begin and then sets the state
 * to Bootstrap.
 */
using FullMetalMonsters.Core;
using Zenject;

public class GameStateMachineService : Service
{
    public enum GameStates
    {
        Bootstrap,
        Menu,
        Postmatch,
        Match
    }


    public GameStates CurrentState { get; set; }

    public GameStateMachineService()
    {
        Begin();
        CurrentState = GameStates.Bootstrap;
    }
}
