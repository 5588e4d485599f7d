/*
 * Provides the helpers that bot states use for debug output, enemy search, random NavMesh points
 * and ability buttons. DrawDebug clears a per-player on-screen label, has the state refill it
 * through DebugTextInfo, and draws lines for view, velocity, move direction, destination and path.
 * FindBestEnemy scores enemies by distance and by turn angle and returns the lowest score.
 * SetAbilityUse presses or releases an ability's button only when DataExtension.Chance(0.1f) is
 * true, so one call can leave the button unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using FullMetalMonsters.Core;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.Meta.Shared;
using UnityEngine;
using UnityEngine.AI;
using Utils = FullMetalMonsters.Core.Utils;
// ReSharper disable InconsistentNaming

namespace FullMetalMonsters.Ai.States
{
    internal static class BotExtensions
    {
        /// <summary>
        /// Used when the player cannot be found, so DebugTextInfo still runs but shows nothing.
        /// </summary>
        private class DummyDebugLabel : IDebugLabel
        {
            public void AppendLine(string format, params object[] args)
            {
            }

            public void Clear()
            {
            }
        }

        /// <summary>
        /// Keeps the state's debug text and draws it above the player's object on each GUI pass
        /// while ShowAiDebugText is on.
        /// </summary>
        private class BotDebugLabel : MonoBehaviour, IDebugLabel
        {
            private readonly StringBuilder _sb = new StringBuilder();
            public void Clear() => _sb.Clear();
            /// <summary>
            /// Each line goes through string.Format even without arguments, so any literal braces
            /// in the text must be doubled.
            /// </summary>
            public void AppendLine(string format, params object[] args) => _sb.AppendLine(string.Format(format, args));

            private void OnGUI()
            {
                if (!BotSettings.ShowAiDebugText)
                    return;

                var camera = UnityEngine.Camera.main;

                // A point 4 units above the object; a negative z means it is behind the camera, so
                // nothing is drawn.
                var pos = camera.WorldToScreenPoint(transform.position + Vector3.up * 4.0f);
                if (pos.z < 0)
                    return;

                var color = GUI.color;
                GUI.color = Color.white;
                // GUI space has its origin at the top left while screen points start at the bottom
                // left, so y is flipped. The 200 by 100 box is centred horizontally on the point.
                GUI.Label(new Rect(pos.x - 100, Screen.height - pos.y - 50, 200, 100), _sb.ToString());
                GUI.color = color;
            }
        }

        public interface IDebugLabel
        {
            void AppendLine(string format, params object[] args);
            void Clear();
        }

        /// <summary>
        /// Reuses the player's BotDebugLabel component or adds one, so repeated calls never stack
        /// components.
        /// </summary>
        private static IDebugLabel GetDebugLabel(this BaseBotState state)
        {
            var player = state.Player;
            if (player != null)
            {
                var label = player.GetComponent<BotDebugLabel>();
                return label != null ? label : player.gameObject.AddComponent<BotDebugLabel>();
            }

            return new DummyDebugLabel();
        }

        public static void DrawDebug(this BaseBotState state)
        {
            var debugLabel = state.GetDebugLabel();
            debugLabel.Clear();
            state.DebugTextInfo(debugLabel);

            // Line colours: green shows view direction over 10 units, red shows velocity times 3,
            // black shows move direction times 3, magenta joins the bot to its destination, and
            // yellow follows the path from the bot through each point.
            Debug.DrawLine(state.Position, state.Position + (state.ViewDirection * Vector3.forward).normalized * 10,
                Color.green);
            Debug.DrawLine(state.Position, state.Position + state.PlayerState.Velocity.ToVector3() * 3, Color.red);
            Debug.DrawLine(state.Position, state.Position + state.MoveDirection * 3, Color.black);

            if (state.Destination.HasValue)
                Debug.DrawLine(state.Position, state.Destination.Value, Color.magenta);

            var points = state.Path;

            if (points == null || points.Count < 1)
                return;

            var current = state.Position;

            foreach (var point in points)
            {
                Debug.DrawLine(current, point, Color.yellow);
                current = point;
            }
        }

        /// <summary>
        /// Full 3D distance, height included.
        /// </summary>
        public static float DistToPoint(this Player player, Vector3 position) =>
            (player.transform.position - position).magnitude;

        /// <summary>
        /// Returns the first player in list order who is on another team and passes the selector,
        /// or null.
        /// </summary>
        public static Player FindEnemy(this BaseBotState state, Func<Player, bool> selector)
        {
            var team = state.PlayerState.TeamId;
            var players = state.GameState.Players;
            foreach (var player in players)
            {
                if (player.TeamId == team)
                    continue;

                if (selector(player))
                    return player;
            }

            return null;
        }
        
        /// <summary>
        /// Picks the enemy with the lowest score. Range weight rises from 0 at zero distance to 1
        /// at MaxAttackRange, and the turn term is angle divided by turn speed, so a lower score
        /// means an enemy that is nearer in angle and in distance.
        /// </summary>
        public static Player FindBestEnemy(this BaseBotState state)
        {
            var players = state.GameState.Players.FindAll(pla => pla.TeamId != state.PlayerState.TeamId);
            var forward = state.Rotation * Vector3.forward;
            var pos = state.Position;

            // Nothing is scored for zero or one enemy, so a lone enemy is returned at any
            // distance.
            if (players.Count == 0)
                return null;
            if (players.Count == 1)
                return players[0];

            var weights = new List<KeyValuePair<Player, Weight>>();

            for (var i = 0; i < players.Count; i++)
            {
                //Check range
                var rangeWeight = Mathf.Min(players[i].DistToPoint(pos) / state.Settings.MaxAttackRange, 1f);

                //Check can see target
                var toTarget = players[i].transform.position - pos;
                // Both vectors are flattened so only horizontal turning counts, while the range
                // term still uses 3D distance.
                toTarget.y = 0;
                forward.y = 0;
                // The absolute value makes turning either way cost the same; for example, an angle
                // of 90 with a turn speed of 180 adds 0.5.
                var turnWeight =
                    Mathf.Abs(
                        Utils.AngleBetweenVectors(toTarget, forward) /
                        state.PlayerState.Config.GetData().StationaryTurnSpeed);

                var friendlyFireWeight = 0;

                weights.Add(
                    new KeyValuePair<Player, Weight>(
                        players[i],
                        new Weight(rangeWeight, turnWeight, friendlyFireWeight)
                    )
                );
            }

            var selected = weights[0].Value.GetSum();
            var result = 0;

            for (var i = 1; i < weights.Count; i++)
            {
                var sel = weights[i].Value.GetSum();

                // The comparison is strict, so on a tie the enemy earlier in the list wins.
                if (selected > sel)
                {
                    selected = sel;
                    result = i;
                }
            }

            return weights[result].Key;
        }

        /// <summary>
        /// Makes up to ten tries, each at a whole-degree heading from 0 to 359 and a random
        /// distance between minRange and maxRange from center. Each try is snapped to any NavMesh
        /// area within 16 units, so the result can lie outside that ring; null means all ten
        /// failed.
        /// </summary>
        public static Vector3? SelectPoint(this BaseBotState state, Vector3 center, float minRange, float maxRange)
        {
            for (int i = 0; i < 10; i++)
            {
                Vector3 target = Quaternion.Euler(0, UnityEngine.Random.Range(0, 360), 0) * Vector3.forward * UnityEngine.Random.Range(minRange, maxRange);
                if (NavMesh.SamplePosition(center + target, out NavMeshHit navmeshHit, 16, NavMesh.AllAreas))
                    return navmeshHit.position;
            }

            return null;
        }

        /// <summary>
        /// Linear search by InstanceId; returns null when no state matches.
        /// </summary>
        public static PlayerState GetPlayerState(this BaseBotState state, Player player)
        {
            var id = player.InstanceId;
            var states = state.GameState.PlayerStates;
            foreach (var playerState in states)
            {
                if (playerState.InstanceId == id)
                    return playerState;
            }

            return null;
        }
        
        /// <summary>
        /// Returns the first ability that is a T or derives from it, or null; Player must not be
        /// null.
        /// </summary>
        public static T GetAbility<T>(this BaseBotState state) where T : class, IAbility => 
            state.Player.Abilities.Find(u => u is T) as T;
        
        public static void SetAbilityUse<T>(this BaseBotState state, bool isUse) where T : class, IAbility
        {
            var ability = state.GetAbility<T>();

            state.SetAbilityUse(ability, isUse);
        }
        
        /// <summary>
        /// A null ability is ignored.
        /// </summary>
        public static void SetAbilityUse<T>(this BaseBotState state, T ability, bool isUse) where T : class, IAbility
        {
            if (ability != null && DataExtension.Chance(0.1f))
                state.Buttons = state.Buttons.Set(ability.ControlButton, isUse);
        }

        /// <summary>
        /// Sums its three terms with equal weight; FindBestEnemy always passes 0 for friendly fire.
        /// </summary>
        private struct Weight
        {
            private float _range;
            private float _turn;
            private float _friendlyFire;

            public Weight(float range, float turn, float friendlyFire)
            {
                _range = range;
                _turn = turn;
                _friendlyFire = friendlyFire;
            }

            public float GetSum()
            {
                return _range + _turn + _friendlyFire;
            }
        }
    }
}
