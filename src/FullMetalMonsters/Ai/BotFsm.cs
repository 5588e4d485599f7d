/*
 * Acts as the state machine for one bot: it keeps that bot's data and copies the player's instance
 * id out of it once, when it is built.
 */
using FullMetalMonsters.Ai.States;
using FullMetalMonsters.Configs;
using FullMetalMonsters.UI;

namespace FullMetalMonsters.Ai
{
    internal class BotFsm : Fsm
    {
        private readonly BotData _data;
        public byte InstanceId { get; private set; }
        public BotData Data => _data;

        public BotFsm(BotData data)
        {
            _data = data;
            InstanceId = _data.PlayerState.InstanceId;
        }
    }
}
