/*
 * Installs no bindings, because InstallBindings is empty.
 */
using FullMetalMonsters.UI;
using Zenject;

namespace FullMetalMonsters.Meta.Installers
{
    public class MetaPresentersInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
        }
    }
}
