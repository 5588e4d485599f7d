// Stand-in for Zenject's SignalBusInstaller (Extenject DI): the project raises signals through its own SignalBus, so it binds nothing.
namespace Zenject
{
    public class SignalBusInstaller
    {
        public static void Install(DiContainer container)
        {
        }
    }
}
