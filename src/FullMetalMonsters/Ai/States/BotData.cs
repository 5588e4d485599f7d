/*
 * Plain container for what a bot state reads: player state, shared game state, strength and bot
 * settings.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.Ai.States
{
    internal class BotData
    {
        public PlayerState PlayerState;
        public GameState GameState;
        public float Strength;
        public BotSettingsConfigData Config;
    }
}
