/*
 * Zenject installer for the cheats UI whose InstallBindings adds nothing to the container. It also
 * holds the prefab path strings for the cheats canvas and for each kind of cheat window.
 */
using UnityEngine;
using Zenject;

public class CheatsInstaller : MonoInstaller
{
    /// <summary>
    /// Path of the canvas prefab; it is an instance field, while the window paths below are static.
    /// </summary>
    private string _cheatsCanvasPrefab = "Cheats/Canvas";

    public override void InstallBindings()
    {
    }

    //root
    private static string mainWindowPrefab = "Cheats/MainWindow";

    //analytics
    private static string analyticsWindowPrefab = "Cheats/AnalyticsWindow";
    private static string logsWindowPrefab = "Cheats/LogWindow";

    //configs
    private static string ConfigsWindowPrefab = "Cheats/ConfigsWindow";

    //debug
    private static string textWindowPrefab = "Cheats/DebugTextWindow";
    private static string graphWindowPrefab = "Cheats/DebugGraphWindow";

    //benchmarks
    private static string BenchmarkWindowPrefab = "Cheats/BenchmarkWindow";

    //special windows
    private static string CheatEntererWindowPrefab = "Cheats/CheatInputValueWindow";
}
