/*
 * Each update tick, sends the controlled player's ability data to the HUD abilities view. With no
 * controlled player it sends empty state and ability lists plus a new default config, clearing the
 * view. When the player's dino entry is found, it sends the ability states, or an empty list if
 * they are null, together with the dino's abilities and config data. If no matching dino exists,
 * the view is left unchanged for that tick.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;

namespace FullMetalMonsters.UI
{
    public class PlayerHudAbilitiesService : UpdatableService
    {
        private readonly GameState _gameState;
        private readonly IMatch _match;
        private readonly IHudAbilitiesView _view;

        public PlayerHudAbilitiesService(UpdateService update, GameState gameState, IMatch match, IHudAbilitiesView view) : base(update)
        {
            _gameState = gameState;
            _match = match;
            _view = view;
            Begin();
        }

        public override void DoUpdate(float delta)
        {
            var player = _match.GetPlayerControlled();
            if (player == null)
            {
                _view.SetAbilities(
                    new System.Collections.Generic.List<AbilityState>(),
                    new System.Collections.Generic.List<IAbility>(),
                    new DinoConfigData()
                    );
                return;
            }
        
            var dino = _gameState.Players.Find(pl=>pl.PlayerId==player.PlayerId);
            if (dino != null)
            {
                _view.SetAbilities(
                    player.AbilityStates != null 
                        ? player.AbilityStates 
                        : new System.Collections.Generic.List<AbilityState>(), 
                    dino.Abilities, 
                    dino.GetConfig().GetData());
            }
        }

        public override int UpdateQueue => 1;
    }
}
