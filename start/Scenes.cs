using System.Collections.Generic;
using System.Reflection;
using FullMetalMonsters;
using FullMetalMonsters.Core;
using FullMetalMonsters.GameNotifications;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Installers;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.Popups;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Start
{
    /// <summary>
    /// The scenes and prefabs that the code loads by name, built as the editor would have saved
    /// them: the objects, their components and their serialized fields.
    /// </summary>
    public static class Scenes
    {
        /// <summary>The address of the stand-in servers.</summary>
        public const string ServerAddress = "127.0.0.1";
        public static int ProfileServerPort = 50013;
        public static int MatchmakingPort = 50053;

        public static void RegisterAll()
        {
            Resources.Register("ProjectContext", ProjectContextPrefab);
            Resources.Register("UI/Loading", LoadingPrefab);
            SceneManager.Register("Bootstrap", Bootstrap);
        }

        /// <summary>
        /// The project context: the root, meta, popups, notifications and cheats installers, with
        /// the environment config and the application config beside them.
        /// </summary>
        private static Object ProjectContextPrefab()
        {
            var root = new GameObject("ProjectContext");
            var context = root.AddComponent<ProjectContext>();

            var env = new GameObject("GameEnv").AddComponent<GameEnvConfig>();
            env.transform.SetParent(root.transform);
            env.ProfileServerAddress = ServerAddress;
            env.ProfileServerPort = ProfileServerPort;
            env.MMServerAddress = ServerAddress;
            env.MMPort = MatchmakingPort;
            env.PhotonServerAddress = ServerAddress;
            env.FailoverServers = new List<string>();
            env.RootCert = new TextAsset("");
            env.PrivateCert = new TextAsset("");
            env.PrivateKey = new TextAsset("");

            var rootInstaller = root.AddComponent<ProjectRootInstaller>();
            Set(rootInstaller, "_releaseEnv", env);
            Set(rootInstaller, "_debugEnvs", new List<GameEnvConfig> { env });
            var meta = root.AddComponent<InitialMetaInstaller>();
            root.AddComponent<ApplicationConfig>();
            var popups = root.AddComponent<PopupsInstaller>();
            var notifications = root.AddComponent<NotificationsInstaller>();
            var cheats = root.AddComponent<CheatsInstaller>();
            context.Installers = new List<MonoInstaller> { rootInstaller, meta, popups, notifications, cheats };
            return root;
        }

        private static Object LoadingPrefab()
        {
            var go = new GameObject("Loading");
            var vm = go.AddComponent<LoadingViewModel>();
            Set(vm, "_targetGameObject", go);
            Set(vm, "_progress", Child<Slider>(go, "Progress"));
            Set(vm, "_progresstext", Child<Text>(go, "ProgressText"));
            return go;
        }

        private static void Bootstrap()
        {
            new GameObject("SceneContext").AddComponent<SceneContext>();
            var canvas = new GameObject("Canvas");
            var loader = new GameObject("MetaLoader").AddComponent<MetaLoader>();
            Set(loader, "_loadingResource", Resources.Load<GameObject>("UI/Loading"));
            Set(loader, "_rootTransform", canvas.transform);
        }

        /// <summary>A child object holding one component.</summary>
        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            return child.AddComponent<T>();
        }

        /// <summary>Sets a serialized field, as the editor's inspector does.</summary>
        public static void Set(object target, string field, object value)
        {
            var type = target.GetType();
            FieldInfo info = null;
            while (info == null && type != null)
            {
                info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                type = type.BaseType;
            }
            info.SetValue(target, value);
        }
    }
}
