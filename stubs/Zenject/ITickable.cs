// Stand-in for Zenject's ITickable (Extenject DI): ticked each frame by its context's kernel.
namespace Zenject
{
    public interface ITickable
    {
        void Tick();
    }
}
