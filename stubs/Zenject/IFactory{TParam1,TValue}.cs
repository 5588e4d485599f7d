// Stand-in for Zenject's IFactory<TParam1, TValue> (Extenject DI): the factory contract FromFactory uses.
namespace Zenject
{
    public interface IFactory<TParam1, TValue>
    {
        TValue Create(TParam1 param);
    }
}
