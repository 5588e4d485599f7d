using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core.Network;
using FullMetalMonsters.IAPs;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Debug = UnityEngine.Debug;

namespace FullMetalMonsters.Core
{
    /// <summary>
    /// Shared helpers: container lookups, scene loading, safe event raising, aiming math and
    /// small text formatting.
    /// </summary>
    public static class Utils
    {
        public static readonly int AimMask = LayerMask.GetMask("Default", "Collision", "EnemyDamage", "AllyDamage");
        public static readonly int FireMask = LayerMask.GetMask("Default", "Collision", "EnemyDamage", "AllyDamage", "EnemyShield");
        public static readonly int BotFireMask = LayerMask.GetMask("Default", "Collision", "EnemyDamage", "AllyDamage", "EnemyShield", "AllyShield");

        /// <summary>
        /// Looks in the live scene containers first, then in the project container; null when
        /// nothing is bound.
        /// </summary>
        public static T TryToResolve<T>() where T : class
        {
            foreach (var context in UnityEngine.Object.FindObjectsOfType<SceneContext>())
            {
                var result = TryResolve<T>(context.Container);
                if (result != null)
                {
                    return result;
                }
            }

            return TryResolve<T>(ProjectContext.Instance.Container);
        }

        private static T TryResolve<T>(DiContainer container) where T : class
        {
            try
            {
                return container?.TryResolve<T>();
            }
            catch (Exception e)
            {
                // Several matches: reported, and treated as not found.
                Debug.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// A handler that throws is logged, so the caller goes on.
        /// </summary>
        public static void SafeInvoke(this Action action)
        {
            try
            {
                action?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void SafeInvoke<T>(this Action<T> action, T arg)
        {
            try
            {
                action?.Invoke(arg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void SafeInvoke<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
        {
            try
            {
                action?.Invoke(arg1, arg2);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        public static void QuitApplication()
        {
            Application.Quit();
        }

        /// <summary>
        /// Unsigned angle in degrees, 0 to 180.
        /// </summary>
        public static float AngleBetweenVectors(Vector3 a, Vector3 b)
        {
            return Vector3.Angle(a, b);
        }

        /// <summary>
        /// cross is the axis that turns b toward a.
        /// </summary>
        public static float AngleBetweenVectors(Vector3 a, Vector3 b, out Vector3 cross)
        {
            cross = Vector3.Cross(b, a);
            return Vector3.Angle(a, b);
        }

        /// <summary>
        /// Casts a ray from origin along direction up to maxRange. Returns the hit point, or the
        /// end of the ray when nothing is hit; targetId is the id of the player whose damage
        /// collider was hit first (0 for none, so a wall or shield in the way blocks) and
        /// friendly tells whether that player is on the local player's team.
        /// </summary>
        public static Vector3 TryToAimAt(Quaternion direction, Vector3 origin, float maxRange, out byte targetId,
            out bool friendly, int mask, GameState gameState)
        {
            targetId = 0;
            friendly = false;
            var forward = direction * Vector3.forward;
            if (!Physics.Raycast(origin, forward, out var hit, maxRange, mask))
            {
                return origin + forward * maxRange;
            }

            var receiver = hit.collider.GetComponent<DamageReceiver>();
            var target = receiver == null ? null : gameState.Players.Find(p => p.InstanceId == receiver.InstanceId);
            if (target != null)
            {
                targetId = target.InstanceId;
                friendly = !target.IsEnemy;
            }

            return hit.point;
        }

        public static void SwitchRenderers(Component root, bool isEnabled)
        {
            foreach (var renderer in root.GetComponentsInChildren<Renderer>(true))
            {
                renderer.enabled = isEnabled;
            }
        }

        /// <summary>
        /// Sets the float only when the animator has a parameter of that name.
        /// </summary>
        public static bool TrySetFloat(this Animator animator, string name, float value)
        {
            if (animator == null || animator.parameters.All(p => p.name != name))
            {
                return false;
            }

            animator.SetFloat(name, value);
            return true;
        }

        /// <summary>
        /// The store's localized price, or null while the store has not priced the product.
        /// </summary>
        public static string GetLocalizedPrice(Iap iap)
        {
            var price = iap?.Product?.metadata?.localizedPriceString;
            return string.IsNullOrEmpty(price) ? null : price;
        }

        public static void RemoveAll<T>(List<T> list, Predicate<T> match, Action<T> onRemoved)
        {
            for (var i = list.Count - 1; i >= 0; i--)
            {
                var item = list[i];
                if (!match(item))
                {
                    continue;
                }

                list.RemoveAt(i);
                onRemoved?.Invoke(item);
            }
        }

        /// <summary>
        /// "mm:ss" under an hour, "h:mm:ss" from an hour on; negative spans read as zero.
        /// </summary>
        public static string ToTimerText(this TimeSpan time)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }

            return time.TotalHours >= 1
                ? $"{(int) time.TotalHours}:{time.Minutes:00}:{time.Seconds:00}"
                : $"{time.Minutes:00}:{time.Seconds:00}";
        }

        /// <summary>
        /// Seconds are rounded up, so 0.2 s left still reads 00:01.
        /// </summary>
        public static string ToTimerText(this float seconds)
        {
            return ToTimerText(TimeSpan.FromSeconds(Mathf.Ceil(seconds)));
        }

        /// <summary>
        /// Breadth-first search over edges (every move costs one), from start to goal. Returns
        /// the edges to take in order; empty when start is the goal or the goal is unreachable.
        /// </summary>
        public static List<TEdge> FindPathAStar<TNode, TEdge>(TNode start, TNode goal,
            Func<TNode, IEnumerable<TEdge>> neighbours, Func<TEdge, TNode> source, Func<TEdge, TNode> target)
        {
            var cameFrom = new Dictionary<TNode, TEdge>();
            var visited = new HashSet<TNode> {start};
            var open = new Queue<TNode>();
            open.Enqueue(start);
            var found = Equals(start, goal);

            while (!found && open.Count > 0)
            {
                foreach (var edge in neighbours(open.Dequeue()))
                {
                    var next = target(edge);
                    if (!visited.Add(next))
                    {
                        continue;
                    }

                    cameFrom[next] = edge;
                    if (Equals(next, goal))
                    {
                        found = true;
                        break;
                    }

                    open.Enqueue(next);
                }
            }

            var path = new List<TEdge>();
            if (!found)
            {
                return path;
            }

            for (var node = goal; cameFrom.TryGetValue(node, out var edge); node = source(edge))
            {
                path.Insert(0, edge);
            }

            return path;
        }

        /// <summary>
        /// Times a TCP connect to each region's matchmaking server in parallel. onPinged gets one
        /// value per region in the same order: milliseconds, or 0 when the connect failed or did
        /// not finish within timeout seconds.
        /// </summary>
        public static void FindBestRegion(List<RegionConfig> regions, bool useIpAddress, Action<List<long>> onPinged,
            float timeout)
        {
            var pings = regions.Select(region => Ping(useIpAddress ? region.MMIpAddress : region.MMAddress)).ToList();
            TryToResolve<CoroutineRunner>().Start(WaitPings(pings, onPinged, timeout));
        }

        private static Task<long> Ping(string address)
        {
            return Task.Run(() =>
            {
                try
                {
                    var parts = address.Split(':');
                    var timer = Stopwatch.StartNew();
                    using (var client = new TcpClient())
                    {
                        client.Connect(parts[0], int.Parse(parts[1]));
                    }

                    return Math.Max(1L, timer.ElapsedMilliseconds);
                }
                catch (Exception)
                {
                    return 0L;
                }
            });
        }

        private static IEnumerator WaitPings(List<Task<long>> pings, Action<List<long>> onPinged, float timeout)
        {
            var deadline = Time.realtimeSinceStartup + timeout;
            while (pings.Any(p => !p.IsCompleted) && Time.realtimeSinceStartup < deadline)
            {
                yield return null;
            }

            onPinged(pings.Select(p => p.IsCompleted ? p.Result : 0L).ToList());
        }

        /// <summary>
        /// Loads a scene asynchronously, reporting progress from 0 to 1; used with yield return.
        /// </summary>
        public static IEnumerator LoadScene(string sceneName, LoadSceneMode mode, Action<float> onProgress)
        {
            return WaitOperation(SceneManager.LoadSceneAsync(sceneName, mode), onProgress);
        }

        public static IEnumerator UnloadScene(string sceneName, Action<float> onProgress)
        {
            return WaitOperation(SceneManager.UnloadSceneAsync(sceneName), onProgress);
        }

        private static IEnumerator WaitOperation(AsyncOperation operation, Action<float> onProgress)
        {
            while (!operation.isDone)
            {
                onProgress?.Invoke(operation.progress);
                yield return null;
            }

            onProgress?.Invoke(1f);
        }
    }
}
