// Stand-in for RSG's IPendingPromise (C-Sharp-Promise): the resolving side of a promise, working.
namespace RSG
{
    public interface IPendingPromise
    {
        void Resolve();
    }
}
