// Stand-in for Zenject's MonoInstaller<TDerived> (Extenject DI): the generic installer base, working.
namespace Zenject
{
    public abstract class MonoInstaller<TDerived> : MonoInstaller
        where TDerived : MonoInstaller<TDerived>
    {
    }
}
