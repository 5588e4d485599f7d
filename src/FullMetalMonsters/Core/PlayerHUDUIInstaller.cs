/*
 * Adds nothing to the container: InstallBindings is empty.
 */
using Zenject;

namespace FullMetalMonsters.Core
{
    public class PlayerHUDUIInstaller : MonoInstaller<PlayerHUDUIInstaller>
    {
        public override void InstallBindings()
        {
            
        }
    }
}
