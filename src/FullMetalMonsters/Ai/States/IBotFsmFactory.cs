/*
 * Builds the state machine for one bot from that bot's data.
 */
namespace FullMetalMonsters.Ai.States
{
    interface IBotFsmFactory
    {
        BotFsm Create(BotData botData);
    }
}
