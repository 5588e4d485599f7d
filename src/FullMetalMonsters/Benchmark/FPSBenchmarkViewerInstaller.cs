/*
 * Binds what FPSBenchmarkViewer needs for injection: the camera controller and touch input view
 * found in the scene hierarchy, a new TouchInputSource as the input source, the input view config,
 * a HUD weapon view model pool and the viewer itself.
 */
using FullMetalMonsters.Configs;
using FullMetalMonsters.Core;
using FullMetalMonsters.Meta;
using FullMetalMonsters.UI;
using Zenject;

namespace FullMetalMonsters.Benchmark
{
    public class FPSBenchmarkViewerInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindConfigSingleton<InputViewConfig>().AsSingle();
            Container.Bind<ICameraController>().FromComponentInHierarchy().AsSingle();
            Container.Bind<ITouchInputView>().To<TouchInputView>().FromComponentInHierarchy().AsSingle();
            Container.Bind<IInputSource>().To<TouchInputSource>().FromNew().AsSingle();
            Container.BindMemoryPool<HudWeaponViewModel, HudWeaponViewModel.Pool>();
            Container.Bind<FPSBenchmarkViewer>().FromComponentInHierarchy().AsSingle();
        }
    }
}
