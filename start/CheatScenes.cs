/*
 * Builds the cheat menu's prefabs and the two benchmark scenes in code rather than from assets.
 * RegisterAll pairs each resource path or scene name with a builder below, and a builder runs only
 * when its path or scene is asked for. Every window starts from Window<T>, which makes the rect,
 * the title and the attachments root. The other builders then add and wire their own parts through
 * Child and Set. Both benchmark scenes make a SceneContext with their installer and end with the
 * same collision border.
 */
using System.Collections.Generic;
using FullMetalMonsters.Benchmark;
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta.Ui;
using FullMetalMonsters.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;
using static Start.Scenes;

namespace Start
{
    /// <summary>
    /// The developers' prefabs and scenes: the cheat canvas and windows under the "Cheats/..." paths
    /// that CheatsInstaller names, and the FPS benchmark and its viewer.
    /// </summary>
    public static class CheatScenes
    {
        /// <summary>
        /// Must run before any of these paths or scenes is loaded; the lambdas put off building
        /// until that moment.
        /// </summary>
        public static void RegisterAll()
        {
            Resources.Register("Cheats/Canvas", CanvasPrefab);
            Resources.Register("Cheats/MainWindow", MainWindowPrefab);
            // The analytics window needs nothing beyond the common parts, so Window<T> alone
            // builds it.
            Resources.Register("Cheats/AnalyticsWindow", () => Window<AnalyticsWindow>("AnalyticsWindow").gameObject);
            Resources.Register("Cheats/LogWindow", LogWindowPrefab);
            Resources.Register("Cheats/ConfigsWindow", ConfigsWindowPrefab);
            // WindowWith names the part's child after its field without the underscore: "_text"
            // becomes a Text child named "text", which is set into _text.
            Resources.Register("Cheats/DebugTextWindow", () => WindowWith<DebugTextWindow, Text>("DebugTextWindow", "_text"));
            Resources.Register("Cheats/DebugGraphWindow", () => WindowWith<DebugGraphWindow, GraphRenderer>("DebugGraphWindow", "_graph"));
            Resources.Register("Cheats/BenchmarkWindow", () => WindowWith<BenchmarkWindow, Dropdown>("BenchmarkWindow", "_scenesDropdown"));
            Resources.Register("Cheats/CheatInputValueWindow", () => WindowWith<CheatInputValueWindow, InputField>("CheatInputValueWindow", "_inputField"));
            // These scene builders return nothing and create their objects directly.
            SceneManager.Register("FPSBenchmark", FPSBenchmark);
            SceneManager.Register("FPSBenchmarkViewer", FPSBenchmarkViewer);
        }

        private static Object CanvasPrefab()
        {
            var go = new GameObject("CheatsCanvas");
            go.AddComponent<Canvas>();
            var root = go.AddComponent<CheatsRoot>();
            Set(root, "_cheatsWidowsRoot", Child<RectTransform>(go, "Windows"));
            // The top panel is kept in a local because its button is made under it rather than
            // under the canvas.
            var top = Child<RectTransform>(go, "TopPanel");
            Set(root, "_topPanelRoot", top);
            Set(root, "_topPanelButton", Child<ButtonCheat>(top.gameObject, "TopPanelButton"));
            Set(root, "_cheatsButton", Child<RectTransform>(go, "CheatsButton"));
            return go;
        }

        /// <summary>A window: its view model on a rect, with the title and the attachments root.</summary>
        private static T Window<T>(string name) where T : CheatsWindow
        {
            var go = new GameObject(name);
            // The RectTransform is added before T, so the view model is attached to an object that
            // already has a rect transform in place of the plain one.
            go.AddComponent<RectTransform>();
            var window = go.AddComponent<T>();
            window.TitleTextComponent = Child<Text>(go, "Title");
            Set(window, "_attachmentsRoot", Child<RectTransform>(go, "Attachments"));
            return window;
        }

        /// <summary>
        /// Shared by the windows that carry exactly one extra part: T's common parts from
        /// Window&lt;T&gt;, plus a TPart child that is set into the named field.
        /// </summary>
        private static Object WindowWith<T, TPart>(string name, string field) where T : CheatsWindow where TPart : Component
        {
            var window = Window<T>(name);
            Set(window, field, Child<TPart>(window.gameObject, field.TrimStart('_')));
            return window.gameObject;
        }

        private static Object MainWindowPrefab()
        {
            var window = Window<MainCheatsWindow>("MainWindow");
            Set(window, "_contents", Child<RectTransform>(window.gameObject, "Contents"));
            var selector = Child<RectTransform>(window.gameObject, "Selector");
            // The selector gets a SelectorButton child; only the selector itself is set into the
            // window.
            Child<ButtonCheat>(selector.gameObject, "SelectorButton");
            Set(window, "_selector", selector);
            return window.gameObject;
        }

        /// <summary>The log window, with the e-mail field that sends the logs.</summary>
        private static Object LogWindowPrefab()
        {
            var window = Window<LogsWindow>("LogWindow");
            Set(window, "_contents", Child<RectTransform>(window.gameObject, "Contents"));
            var entry = Child<Text>(window.gameObject, "LogEntry");
            // The entry is switched off before it becomes the window's log-entry template, so the
            // template itself stays hidden.
            entry.gameObject.SetActive(false);
            Set(window, "_logEntryPrefab", entry);
            var send = Child<SendLogsViaEmail>(window.gameObject, "SendLogs");
            // The send component's input is a public field, so it is assigned directly rather than
            // through Set.
            send.input = Child<InputField>(send.gameObject, "Email");
            return window.gameObject;
        }

        private static Object ConfigsWindowPrefab()
        {
            var window = Window<ConfigCheatsWindow>("ConfigsWindow");
            var element = Child<ConfigCheatElement>(window.gameObject, "Element");
            Set(element, "_text", Child<Text>(element.gameObject, "Text"));
            Set(element, "_root", element.gameObject.AddComponent<RectTransform>());
            // Inactive like the log entry: the window gets it as _prefab, a hidden template.
            element.gameObject.SetActive(false);
            Set(window, "_prefab", element);
            Set(window, "_content", Child<RectTransform>(window.gameObject, "Content"));
            return window.gameObject;
        }

        /// <summary>
        /// The benchmark, loaded over a location and Gameplay (whose camera it flies): its context
        /// under Gameplay's with FPSBenchmarkInstaller, and the border of the sampled area.
        /// </summary>
        private static void FPSBenchmark()
        {
            var installer = new GameObject("FPSBenchmarkInstaller").AddComponent<FPSBenchmarkInstaller>();
            // One config with id FPSBenchmark, a 10 by 10 grid, and Detail and Sided turned on is
            // handed to the installer.
            Set(installer, "_config", new FPSBenchmarkConfig { Id = "FPSBenchmark", GridX = 10, GridY = 10, Detail = true, Sided = true });
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            context.ContractNames = new[] { "FPSBenchmark" };
            // The parent contract is Gameplay, so this scene must be loaded while a Gameplay
            // context is live.
            context.ParentContractNames = new[] { "Gameplay" };
            context.Installers = new List<MonoInstaller> { installer };
            CollisionBorder();
        }

        /// <summary>
        /// The snapshots' viewer: a free camera flown by touch input, the files dropdown and the
        /// sides slider, and the border the heatmap covers.
        /// </summary>
        private static void FPSBenchmarkViewer()
        {
            var context = new GameObject("SceneContext").AddComponent<SceneContext>();
            // No contract names here: the viewer stands alone, with its installer on the context's
            // own object.
            context.Installers = new List<MonoInstaller> { context.gameObject.AddComponent<FPSBenchmarkViewerInstaller>() };
            var camera = new GameObject("Camera");
            camera.AddComponent<Camera>();
            camera.AddComponent<FreeCamera>();
            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            var touch = Child<TouchInputView>(canvas, "TouchInput");
            Set(touch, "_moveJoystick", Child<Joystick2Axis>(touch.gameObject, "MoveJoystick"));
            Set(touch, "_viewPane", Child<ViewPane>(touch.gameObject, "ViewPane"));
            var viewer = Child<FPSBenchmarkViewer>(canvas, "Viewer");
            viewer._filenames = Child<Dropdown>(viewer.gameObject, "Files");
            viewer._sides = Child<Slider>(viewer.gameObject, "Sides");
            // The slider's top end is the numeric value of LookDirection.Average, so its range
            // runs up to that member.
            viewer._sides.maxValue = (float)FullMetalMonsters.Benchmark.FPSBenchmarkViewer.LookDirection.Average;
            CollisionBorder();
        }

        private static void CollisionBorder()
        {
            // A box centred on the origin, 200 by 50 by 200, spans -100 to 100 on x and z. That is
            // the same square as the map corners MatchScenes puts in each location.
            new GameObject("CollisionBorder").AddComponent<BoxCollider>().size = new Vector3(200, 50, 200);
        }
    }
}
