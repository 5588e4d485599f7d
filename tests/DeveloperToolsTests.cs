/*
 * Runs developer tools through the whole game loop. A profile cheat pressed by Hand must reach the
 * hangar header. The FPS benchmark scene must sample the map, save a bench and a detail snapshot,
 * go back to Bootstrap and have its files listed by the viewer scene. FPSBenchmarkService.Params,
 * when set beforehand, replaces the benchmark's config for one run, and a scene without a
 * collision border goes back at once with no files. Each test starts from Engine.Reset, and
 * Dispose resets the engine again, clears Params, deletes the snapshot folder and removes the
 * stored settings the tests write.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using FullMetalMonsters.Benchmark;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta;
using FullMetalMonsters.Meta.Shared;
using FullMetalMonsters.Meta.View;
using Newtonsoft.Json;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    public class DeveloperToolsTests : IDisposable
    {
        /// <summary>
        /// All snapshots land in this folder, and Dispose deletes it. That is what lets the file
        /// counts below be exact for each test.
        /// </summary>
        private static readonly string Snapshots = Path.Combine(Application.persistentDataPath, "BenchmarkSnapshots/");

        public DeveloperToolsTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            FPSBenchmarkService.Params = null;
            if (Directory.Exists(Snapshots))
            {
                Directory.Delete(Snapshots, true);
            }
            var storage = PlayerPrefsUtils.Storage;
            storage.Delete("ApplicationConfig.Mode");
            storage.Delete("CompletedTutorials");
            storage.Delete("TermsAccepted");
            storage.Delete<PlayerProfileProviderBase.CachedProfile>();
        }

        [Fact]
        public void ADevelopersCurrencyCheatFromTheHandShowsInTheHangarHeader()
        {
            var storage = PlayerPrefsUtils.Storage;
            ApplicationConfig.UseOnlineMode = false;
            storage.Set("TermsAccepted", "yes");
            // Every tutorial step in the config, plus the gameplay tutorial, is marked done, so no
            // tutorial stands between the start and the hangar.
            storage.Set("CompletedTutorials", ";Tutorial_gameplay;" + string.Join(";", Config().GetAll<TutorialStepConfig>().Select(t => t.Id)));
            // The config's default profile is read as JSON from a design variable and stored as
            // the cached profile with Version 2.
            var profile = JsonConvert.DeserializeObject<PlayerProfile>(Config().GetDesignString("ID_DEFAULT_PLAYER_PROFILE"));
            storage.Set(new PlayerProfileProviderBase.CachedProfile { Version = 2, Profile = profile });
            Scenes.RegisterAll();
            SceneManager.LoadScene("Bootstrap");
            Engine.Run(3f);
            var header = Object.FindObjectOfType<HeaderPlayerInfoViewModel>();
            // This is the header's soft currency before the cheat; the assertion below expects
            // exactly 500 more.
            var soft = header.Soft;

            // Hand presses the cheat by interface and method name, with the currency id and amount
            // as strings. Its output goes to TextWriter.Null.
            new Hand(TextWriter.Null).Press("ICheatProfileEditor.AddCurrency", "ID_SOFT_CURRENCY", "500");
            Engine.Run(0.5f);

            Assert.Equal(soft + 500, header.Soft);
        }

        [Fact]
        public void TheBenchmarkSamplesTheMapSavesItsSnapshotsAndTheViewerListsThem()
        {
            LoadGameplay("FPSBenchmark");
            var frames = RunUntilBootstrap();

            // The run must take at least 10 * 10 * 2 = 200 frames. RunUntilBootstrap stops at 2000
            // and fails if the game has not gone back by then.
            Assert.True(frames >= 10 * 10 * 2, "frames " + frames);
            // The names are sorted so that the bench file comes before the detail file for the
            // index checks below.
            var files = Directory.GetFiles(Snapshots).Select(Path.GetFileName).OrderBy(f => f).ToList();
            Assert.Equal(2, files.Count);
            Assert.StartsWith("Arena", files[0]);
            Assert.EndsWith("bench.png", files[0]);
            Assert.EndsWith("detail.png", files[1]);
            Assert.Null(FPSBenchmarkService.Params);
            // The sides were sampled: an unsampled side keeps its placeholder, which is white.
            var bench = BigGustave.Png.Open(File.ReadAllBytes(Path.Combine(Snapshots, files[0])));
            Assert.NotEqual(255, bench.GetPixel(0, 0).R);

            SceneManager.LoadScene("FPSBenchmarkViewer");
            Engine.Run(0.2f);
            var viewer = Object.FindObjectOfType<FPSBenchmarkViewer>();
            // The viewer's dropdown must list exactly the saved files. Both sides are sorted
            // because the order of the options is not checked.
            Assert.Equal(files, viewer._filenames.options.Select(o => o.text).OrderBy(f => f));
            var texture = (Texture2D) typeof(FPSBenchmarkViewer).GetField("_benchmarkTexture", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(viewer);
            Assert.Equal((10, 10), (texture.width, texture.height));
            // Switching sides on the loaded viewer only has to run without throwing.
            viewer.OnSidesChanged(0);
        }

        [Fact]
        public void ParametersSetBeforehandReplaceTheConfigForOneRun()
        {
            // These values replace the scene's benchmark config. The asserts below expect a run
            // under 10 frames that saves only a detail snapshot.
            FPSBenchmarkService.Params = new FPSBenchmarkService.ExternalParams { Resolution = 1, FramesSkip = 0, Detail = true };
            LoadGameplay("FPSBenchmark");
            var frames = RunUntilBootstrap();

            Assert.True(frames < 10, "frames " + frames);
            Assert.EndsWith("detail.png", Directory.GetFiles(Snapshots).Single());
            // The parameters last for one run only and are cleared once it ends.
            Assert.Null(FPSBenchmarkService.Params);
        }

        [Fact]
        public void WithoutACollisionBorderTheBenchmarkGoesBackToBootstrapWithoutSnapshots()
        {
            // Registers a scene built in code that holds only the benchmark installer, with a
            // 2-wide detail config, and a SceneContext.
            SceneManager.Register("NoBorder", () =>
            {
                var installer = new GameObject("FPSBenchmarkInstaller").AddComponent<FPSBenchmarkInstaller>();
                Scenes.Set(installer, "_config", new FPSBenchmarkConfig { GridX = 2, Detail = true });
                var context = new GameObject("SceneContext").AddComponent<SceneContext>();
                // The container's parent is the last live SceneContext whose contract names
                // include Gameplay.
                context.ParentContractNames = new[] { "Gameplay" };
                context.Installers = new List<MonoInstaller> { installer };
            });
            LoadGameplay("NoBorder");

            // With no border, the benchmark leaves within three frames.
            Assert.True(RunUntilBootstrap() <= 3);
            // The folder may be missing altogether; either way, no file may be in it.
            Assert.False(Directory.Exists(Snapshots) && Directory.GetFiles(Snapshots).Any());
        }

        /// <summary>The offline project opened as the start's `--scene Arena --scene Gameplay --scene ...` does.</summary>
        private static void LoadGameplay(string benchmark)
        {
            Scenes.RegisterAll();
            ApplicationConfig.UseOnlineMode = false;
            Program.Open("Arena", "Gameplay", benchmark);
        }

        /// <summary>
        /// Steps one frame at a time, for at most 2000 frames, until a MetaLoader exists, which
        /// marks the return to Bootstrap. The assert turns hitting the cap into a failure, and the
        /// returned count is how long the run took.
        /// </summary>
        private static int RunUntilBootstrap()
        {
            var frames = 0;
            while (Object.FindObjectOfType<MetaLoader>() == null && frames < 2000)
            {
                Engine.Frame();
                frames++;
            }
            Assert.NotNull(Object.FindObjectOfType<MetaLoader>());
            return frames;
        }

        /// <summary>
        /// Builds a separate ConfigService over the bundled config asset with an empty hash. It is
        /// used only to read tutorial ids and the default profile before the game starts.
        /// </summary>
        private static ConfigService Config()
        {
            var config = new ConfigService();
            config.Load(Resources.Load<TextAsset>("Configs/Config").bytes, "");
            return config;
        }
    }
}
