using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Localization;
using FullMetalMonsters.Meta.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Start
{
    /// <summary>
    /// Plays the engine's part: registers the scenes and prefabs, loads Bootstrap (or the scenes
    /// that `--scene` names) and runs the player loop; each line of standard input is one command
    /// of the player's hand.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (Array.IndexOf(args, "--offline") >= 0)
            {
                FullMetalMonsters.Core.ApplicationConfig.UseOnlineMode = false;
            }
            var servers = Servers.StandInServers.Start();
            Scenes.ProfileServerPort = servers.ProfilePort;
            Scenes.MatchmakingPort = servers.MatchmakingPort;
            Scenes.RegisterAll();
            var scenes = args.Where((a, i) => i > 0 && args[i - 1] == "--scene").ToArray();
            if (scenes.Length == 0)
            {
                SceneManager.LoadScene("Bootstrap");
            }
            else
            {
                Open(scenes);
            }

            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            var hand = new Hand(Console.Out);
            while (!Engine.QuitRequested)
            {
                if (lines.TryTake(out var line))
                {
                    if (!hand.Run(line))
                    {
                        break;
                    }
                    Engine.Frame();
                    continue;
                }
                if (lines.IsAddingCompleted)
                {
                    break;
                }
                Engine.Frame();
                Thread.Sleep((int)(Engine.FrameTime * 1000));
            }
            servers.Stop();
            return 0;
        }

        /// <summary>
        /// Opens a developer's scene set instead of Bootstrap: the data that MetaLoader would have
        /// loaded first (localization, configs, maps), then the first scene alone and the others
        /// beside it.
        /// </summary>
        public static void Open(params string[] scenes)
        {
            var container = ProjectContext.Instance.Container;
            container.Resolve<IlocalizationManager>().Load(Resources.Load<TextAsset>(LocalizationManager.FileName).bytes, "");
            container.Resolve<ConfigService>().Load(Resources.Load<TextAsset>(ConfigService.ConfigXmlPath).bytes, "");
            container.Resolve<IMapsConfigsProvider>().Load(Resources.Load<TextAsset>("Configs/MapsConfig").bytes, "");
            for (var i = 0; i < scenes.Length; i++)
            {
                SceneManager.LoadScene(scenes[i], i == 0 ? LoadSceneMode.Single : LoadSceneMode.Additive);
            }
        }
    }
}
