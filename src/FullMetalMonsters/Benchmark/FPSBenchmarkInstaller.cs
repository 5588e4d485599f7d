/*
 * Binds the config assigned in the inspector as a singleton and creates one FPSBenchmarkService
 * when the container is built, so the service exists even if nothing requests it.
 */
using FullMetalMonsters.Configs;
using UnityEngine;
using Zenject;

namespace FullMetalMonsters.Benchmark
{
    public class FPSBenchmarkInstaller : MonoInstaller
    {
        [SerializeField]
        private FPSBenchmarkConfig _config;

        public override void InstallBindings()
        {
            Container.Bind<FPSBenchmarkConfig>().FromInstance(_config).AsSingle();

            Container.Bind<FPSBenchmarkService>().FromNew().AsSingle().NonLazy();
        }
    }
}
