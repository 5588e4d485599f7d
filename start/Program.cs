using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    /// <summary>
    /// Plays the engine's part: registers the scenes and prefabs, loads Bootstrap and runs the
    /// player loop; each line of standard input is one command of the player's hand.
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
            SceneManager.LoadScene("Bootstrap");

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
    }
}
